/*
 * Gives the correction for a temperature from a table of temperature-to-correction pairs by linear
 * interpolation, holding the end values outside the table.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelreFen.Formulae.Calculator
{
    /// <summary>
    /// 线性校准计算
    /// </summary>
    public static class CalculateLinearCalHelper
    {
        /// <summary>
        /// 求value处的修正值：在相邻两个校准点之间线性插值，超出校准点范围时取最近校准点的修正值
        /// </summary>
        /// <param name="value">温度</param>
        /// <param name="caliData">校准数据：温度 → 修正值</param>
        /// <returns></returns>
        public static double GetLinearCalCorrectValue(double value, Dictionary<double, double> caliData)
        {
            // Sorting the keys makes the result independent of insertion order; an empty table
            // throws at keys[0].
            var keys = caliData.Keys.OrderBy(k => k).ToList();
            if (value <= keys[0])
                return caliData[keys[0]];
            for (int i = 1; i < keys.Count; i++)
            {
                if (value <= keys[i])
                {
                    double low = caliData[keys[i - 1]];
                    // With {0: 0.1, 100: 0.2} and value 50: 0.1 + 0.1·50/100 = 0.15.
                    return low + (caliData[keys[i]] - low) * (value - keys[i - 1]) / (keys[i] - keys[i - 1]);
                }
            }
            return caliData[keys[keys.Count - 1]];
        }
    }
}

/*
 * Computes a thermocouple's emf as BaseTC's emf plus a quadratic deviation a + b·t + c·t², and
 * converts back through the base class's StandardTCEtoTemp. One constructor fits a, b and c
 * through the first three points of SensorParameter by Gaussian elimination. The other takes them
 * directly and fills SensorParameter at the three fixed temperatures. Below 0 °C no deviation is
 * added, and between 0 °C and the lowest point the deviation is scaled linearly from zero.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelreFen.Formulae.MathMethod;

namespace SelreFen.Formulae.Temperature.TCS
{
    #region StandardTC_S
    /// <summary>
    /// S型热电偶, NIST类型
    /// </summary>
    public class StandardTC_S : StandardTC
    {
        private StandardTCType stcType;

        #region 属性
        /// <summary>
        /// 国际温标类型
        /// </summary>
        public StandardTCType STCType { get { return stcType; } set { stcType = value; } }
        public double a { get; set; }
        public double b { get; set; }
        public double c { get; set; }
        #endregion
        #region 构造函数
        /// <summary>
        /// 标准热电偶构造函数，基于一系列温度点和其对应的热电势值
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="tc"></param>
        /// <param name="sensorParam"></param>
        /// <param name="stcType"></param>
        public StandardTC_S(string id, string sn, string name, TC tc, Dictionary<double, double> sensorParam, StandardTCType stcType)
            : base(id, sn, name, tc, sensorParam)
        {
            STCType = stcType;
            // Fewer than three points, or a failed elimination, leave a, b and c at 0, so no
            // deviation is added at or above the lowest point.
            if(SensorParameter != null && SensorParameter.Keys.Count >= 3)
            {
                var xList = SensorParameter.Keys.ToList();
                // Deviations of the first three measured emf values from BaseTC at the same
                // temperatures; any further points are ignored.
                var x0 = SensorParameter[xList[0]] - BaseTC.ConvertToElectrical(xList[0]);
                var x1 = SensorParameter[xList[1]] - BaseTC.ConvertToElectrical(xList[1]);
                var x2 = SensorParameter[xList[2]] - BaseTC.ConvertToElectrical(xList[2]);
                // Rows of [1, t, t²] make the system a + b·t + c·t² = deviation at each of the
                // three temperatures.
                var coeffMat = new[,]{
                                            { 1.0, 0.0, 0.0 },
                                            { 1.0, 0.0, 0.0 },
                                            { 1.0, 0.0, 0.0 }
                                        };
                coeffMat[0, 1] = xList[0];
                coeffMat[0, 2] = xList[0] * xList[0];
                coeffMat[1, 1] = xList[1];
                coeffMat[1, 2] = xList[1] * xList[1];
                coeffMat[2, 1] = xList[2];
                coeffMat[2, 2] = xList[2] * xList[2];
                var offsetMat = new[,] { { x0 }, { x1 }, { x2 } };
                double[] results;
                var isSuccess = Matrix.GaussEliminationMethod(coeffMat, offsetMat, 3, 3, out results);
                if (isSuccess && results != null && results.Length >= 3)
                {
                    a = results[0];
                    b = results[1];
                    c = results[2];
                }
            }
        }

        public StandardTC_S(string id, string sn, string name, TC tc, double a, double b, double c)
            : this(id, sn, name, tc, new Dictionary<double, double>(), StandardTCType.A_B_C)
        {
            this.a = a;
            this.b = b;
            this.c = c;
            double[] arrTps = { Zn_T_C, Al_T_C, Cu_T_C };
            foreach (double t in arrTps)
            {
                // Stores the base emf plus the quadratic at each fixed temperature, so the lowest
                // point carries the deviation that TtoEFunc scales below it.
                SensorParameter[t] = BaseTC.ConvertToElectrical(t)
                        + a + b * t + c * Math.Pow(t, 2);
            }
        }
        #endregion
        #region 函数
        #region EtoT
        /// <summary>
        /// 求解函数
        /// 该函数将电动势转变为摄式温度值
        /// </summary>
        /// <param name="elecParam">mv电压值</param>
        /// <param name="cjcCelsius">冷端温度</param>
        /// <returns></returns>
        protected override double EtoTFunc(double elecParam, double cjcCelsius)
        {
            return StandardTCEtoTemp(elecParam, cjcCelsius, ErrorTol);
        }

        #endregion 
        #region TtoE
        protected override double TtoEFunc(double celsius)
        {
            var tMin = double.NaN;
            var eForTMin = double.NaN;
            // Finds the lowest calibration temperature and its emf; with no points, tMin stays
            // NaN.
            foreach (var kv in SensorParameter)
            {
                if (double.IsNaN(tMin) || kv.Key < tMin)
                {
                    tMin = kv.Key;
                    eForTMin = kv.Value;
                }
            }
            if(celsius<0.0)
            {
                return BaseTC.ConvertToElectrical(celsius);
            }
            else
            {
                if(!double.IsNaN(tMin) && celsius<tMin && celsius >= 0.0)
                {
                    var ePre = BaseTC.ConvertToElectrical(tMin);
                    // Between 0 °C and the lowest point, the deviation there grows linearly from
                    // zero. With 0.004 mV at 400 °C, 100 °C gets 0.001 mV.
                    return BaseTC.ConvertToElectrical(celsius) + celsius * (eForTMin - ePre) / tMin;
                }else
                {
                    // At or above the lowest point, or with no points, the fitted quadratic is
                    // added.
                    return BaseTC.ConvertToElectrical(celsius) + a + b * celsius + c * celsius * celsius;
                }
            } 
        }
        #endregion
        #endregion
    }
    #endregion
}

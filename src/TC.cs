/*
 * Holds reference thermocouple functions as piecewise polynomials in Celsius and converts between
 * temperature and EMF in mV with the reference junction at 0 °C. The forward direction evaluates
 * the segment that covers the temperature; the inverse bisects that forward function over the full
 * range, and the cold-junction overload first adds the EMF of the reference temperature. Instances
 * can only be created inside the class, which builds the three shared ones.
 */
using System;
using System.Collections.Generic;
using SelreFen.Formulae.Temperature.TCS;

namespace SelreFen.Formulae.Temperature
{
    /// <summary>
    /// 参考热电偶分度：ITS-90 参考函数（NIST），冷端为0摄氏度
    /// </summary>
    public class TC
    {
        /// <summary>
        /// S型（铂铑10-铂）
        /// </summary>
        public static readonly TC S = new TC(new List<PolynomSegment>{
            new PolynomSegment(-50.000, 1064.18, new []{0, 0.00540313308631, 0.000012593428974, -2.32477968689e-08, 3.22028823036e-11, -3.31465196389e-14, 2.55744251786e-17, -1.25068871393e-20, 2.71443176145e-24}),
            new PolynomSegment(1064.18, 1664.5, new []{1.32900444085, 0.00334509311344, 0.0000065480519281800, -1.64856259209e-09, 1.29989605174e-14}),
            new PolynomSegment(1664.5, 1768.1, new []{146.628232636, -0.258430516752, 0.000163693574641, -3.30439046987e-08, -9.43223690612e-15})
        });
        /// <summary>
        /// B型（铂铑30-铂铑6）
        /// </summary>
        public static readonly TC B = new TC(new List<PolynomSegment>{
            new PolynomSegment(0.000, 630.615, new []{0, -0.00024650818346, 0.0000059040421171, -1.3257931636e-09, 1.5668291901e-12, -1.694452924e-15, 6.2990347094e-19}),
            new PolynomSegment(630.615, 1820.0, new []{-3.8938168621, 0.02857174747, -0.000084885104785, 0.00000015785280164, -1.6835344864e-10, 1.1109794013e-13, -4.4515431033e-17, 9.8975640821e-21, -9.3791330289e-25})
        });
        /// <summary>
        /// R型（铂铑13-铂）
        /// </summary>
        public static readonly TC R = new TC(new List<PolynomSegment>{
            new PolynomSegment(-50.000, 1064.18, new []{0, 0.00528961729765, 0.0000139166589782, -2.38855693017e-08, 3.56916001063e-11, -4.62347666298e-14, 5.00777441034e-17, -3.73105886191e-20, 1.57716482367e-23, -2.81038625251e-27}),
            new PolynomSegment(1064.18, 1664.5, new []{2.95157925316, -0.00252061251332, 0.0000159564501865, -7.64085947576e-09, 2.05305291024e-12, -2.93359668173e-16}),
            new PolynomSegment(1664.5, 1768.1, new []{152.232118209, -0.268819888545, 0.000171280280471, -3.45895706453e-08, -9.34633971046e-15})
        });

        /// <summary>
        /// Segments are searched in list order, so at a shared boundary such as 1064.18 the earlier
        /// segment applies.
        /// </summary>
        private List<PolynomSegment> segments;

        private TC(List<PolynomSegment> segments)
        {
            this.segments = segments;
        }

        /// <summary>
        /// 摄氏温度 转 mV电势值，超出分度范围时为NaN
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        public double ConvertToElectrical(double celsius)
        {
            foreach (PolynomSegment item in segments)
            {
                if (celsius >= item.RangeLow && celsius <= item.RangeHigh)
                {
                    double[] c = item.PolynomialCoefficient;
                    double mv = 0.0;
                    // Horner evaluation from the top coefficient down: {c0, c1, c2} gives (c2·t +
                    // c1)·t + c0.
                    for (int i = c.Length - 1; i >= 0; i--)
                        mv = mv * celsius + c[i];
                    return mv;
                }
            }
            // Reached for temperatures outside every segment, such as 1800 °C for S, and for NaN,
            // which fails both comparisons.
            return Double.NaN;
        }

        /// <summary>
        /// mV电势值（冷端0摄氏度） 转 摄氏温度，二分法求解；分度范围内无解时为NaN
        /// </summary>
        /// <param name="mv"></param>
        /// <returns></returns>
        public double ConvertToTemperature(double mv)
        {
            double low = segments[0].RangeLow;
            double high = segments[segments.Count - 1].RangeHigh;
            // The target must lie between the EMFs at the range ends, and NaN fails this test too;
            // the search below treats EMF as increasing with temperature.
            if (!(mv >= ConvertToElectrical(low) && mv <= ConvertToElectrical(high)))
                return Double.NaN;
            // Sixty halvings cut S's 1818.1 °C span to about 1.6e-15 °C, finer than double spacing
            // near those values.
            for (int k = 0; k < 60; k++)
            {
                double mid = (low + high) / 2.0;
                if (ConvertToElectrical(mid) < mv)
                    low = mid;
                else
                    high = mid;
            }
            return (low + high) / 2.0;
        }

        /// <summary>
        /// mV电势值 转 摄氏温度
        /// </summary>
        /// <param name="mv"></param>
        /// <param name="tRef">参考温度，通常为热电偶冷端温度</param>
        /// <returns></returns>
        public double ConvertToTemperature(double mv, double tRef)
        {
            // Adding E(tRef) turns a reading against a tRef cold junction into one against 0 °C:
            // for R with mv = E(1500) − E(25) and tRef = 25, the sum is E(1500), giving 1500 °C.
            return ConvertToTemperature(mv + ConvertToElectrical(tRef));
        }
    }
}

/*
 * Defines thermocouples by separate piecewise polynomials for temperature to emf and for emf to
 * temperature. Each is evaluated with Horner's scheme on the first segment whose range contains
 * the input, and three shared instances are built from coefficient tables. The constructor
 * evaluates the forward polynomials at each inverse segment's temperature bounds, so emf lookups
 * can pick a segment by emf. It then fills SensorParameter with the polynomial emf at three fixed
 * temperatures. Inputs that no segment covers fall back to BaseTC, and IsInversePolynomialEnabled
 * can switch the inverse to the base class's iterative StandardTCEtoTemp.
 */
using System;
using System.Collections.Generic;

namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// 分段拟合多项式定义的标准热电偶
    /// </summary>
    public class StandardTC_Polynom : StandardTC
    {
        #region 不同型号定义的多项式热电偶
        /// <summary>
        /// S 型
        /// </summary>
        public static readonly StandardTC_Polynom TCPolynom_S = new StandardTC_Polynom(string.Empty, string.Empty, "S", TC.S,
            new List<PolynomSegment>{
                new PolynomSegment(-50.000, 250.000, new []{0, 184.94946, -80.0504062, 102.23743, -152.248592, 188.821343, -159.085941, 82.302788, -23.4181944, 2.7978626}),
                new PolynomSegment(250.000, 1064.18, new []{12.91507177, 146.6298863, -15.34713402, 3.145945973, -0.4163257839, 0.03187963771, -0.0012916375, 0.00002183475087, -0.0000001447379511, 0.000000008211272125}),
                new PolynomSegment(1064.18, 1664.5, new []{-80.87801117, 162.1573104, -8.536869453, 0.4719686976, -0.014416936659999999, 0.000208161889, 0, 0, 0, 0}),
                new PolynomSegment(1664.5, 1768.1, new []{53338.75126, -12358.92298, 1092.657613, -42.65693686, 0.624720542, 0, 0, 0, 0, 0}),
            }, new List<PolynomSegment>{
                new PolynomSegment(-50.000, 1064.18, new []{0, 0.00540313308631, 0.000012593428974, -2.3247796868899998e-08, 3.22028823036e-11, -3.31465196389e-14, 2.55744251786e-17, -1.25068871393e-20, 2.71443176145e-24}),
                new PolynomSegment(1064.18, 1664.5, new []{1.32900444085, 0.00334509311344, 0.00000654805192818, -1.64856259209e-09, 1.29989605174e-14, 0, 0, 0, 0}),
                new PolynomSegment(1664.5, 1768.1, new []{146.628232636, -0.258430516752, 0.000163693574641, -3.30439046987e-08, -9.43223690612e-15, 0, 0, 0, 0})
            });
        /// <summary>
        /// B型
        /// </summary>
        public static readonly StandardTC_Polynom TCPolynom_B = new StandardTC_Polynom(string.Empty, string.Empty, "B", TC.B,
            new List<PolynomSegment>{
                new PolynomSegment(250.000, 700.00, new []{98.423321, 699.715, -847.65304, 1005.2644, -833.45952, 455.08542, -155.23037, 29.88675, -2.474286}),
                new PolynomSegment(700.000, 1820.0, new []{213.15071, 285.10504, -52.742887, 9.9160804, -1.2965303, 0.1119587, -0.0060625199, 0.00018661696, -0.0000024878585}),
            }, new List<PolynomSegment>{
                new PolynomSegment(0.000, 630.615, new []{0, -0.00024650818346, 0.0000059040421171, -1.3257931636e-09, 1.5668291901e-12, -1.694452924e-15, 6.2990347094e-19, 0, 0}),
                new PolynomSegment(630.615, 1820.0, new []{-3.8938168621, 0.02857174747, -0.000084885104785, 0.00000015785280163999999, -1.6835344864e-10, 1.1109794013e-13, -4.4515431033e-17, 9.8975640821e-21, -9.3791330289e-25}),
            });
        /// <summary>
        /// R 型
        /// </summary>
        public static readonly StandardTC_Polynom TCPolynom_R = new StandardTC_Polynom(string.Empty, string.Empty, "R", TC.R,
            new List<PolynomSegment>{
                new PolynomSegment(-50.000, 250.000, new []{0, 188.9138, -93.83529, 130.68619, -227.0358, 351.45659, -389.539, 282.39471, -126.07281, 31.353611, -3.3187769}),
                new PolynomSegment(250.000, 1200.0, new []{13.34584505, 147.2644573, -18.44024844, 4.031129726, -0.624942836, 0.06468412046, -0.004458750426, 0.0001994710149, -0.00000531340179, 0.00000006481976217, 0}),
                new PolynomSegment(1200.00, 1664.5, new []{-81.99599416, 155.3962042, -8.342197663, 0.4279433549, -0.0119157791, 0.0001492290091, 0, 0, 0, 0, 0}),
                new PolynomSegment(1664.50, 1768.1, new []{34061.77836, -7023.729171, 558.2903813, -19.52394635, 0.2560740231, 0, 0, 0, 0, 0, 0}),
            }, new List<PolynomSegment>{
                new PolynomSegment(-50.000, 1064.18, new []{0, 0.00528961729765, 0.0000139166589782, -2.38855693017e-08, 3.56916001063e-11, -4.62347666298e-14, 5.00777441034e-17, -3.73105886191e-20, 1.57716482367e-23, -2.81038625251e-27}),
                new PolynomSegment(1064.18, 1664.5, new []{2.95157925316, -0.00252061251332, 0.0000159564501865, -7.64085947576e-09, 2.05305291024e-12, -2.93359668173e-16, 0, 0, 0, 0}),
                new PolynomSegment(1664.50, 1768.1, new []{152.232118209, -0.268819888545, 0.000171280280471, -3.45895706453e-08, -9.34633971046e-15, 0, 0, 0, 0, 0}),
            });
        #endregion

        /// <summary>
        /// Segment ranges are in degrees; the constructor adds each segment's emf bounds, which
        /// EtoTFunction matches against.
        /// </summary>
        private List<PolynomSegment> _emfToTempPolynomSegments = new List<PolynomSegment>();
        /// <summary>
        /// 电动势转换温度值的多项式计算表达式
        /// [x分段] f(x)=a0+a1*x+a2*x^2+...+an*x^n
        /// </summary>
        public List<PolynomSegment> EmfToTempPolynomSegments { get { return _emfToTempPolynomSegments; } set { _emfToTempPolynomSegments = value; } }

        /// <summary>
        /// Searched in list order by temperature, with both bounds inclusive.
        /// </summary>
        private List<PolynomSegment> _tempToEmfPolynomSegments = new List<PolynomSegment>();
        /// <summary>
        /// 温度转换为电动势值的多项式计算表达式
        /// [x分段] f(x)=a0+a1*x+a2*x^2+...+an*x^n
        /// </summary>
        public List<PolynomSegment> TempToEmfPolynomSegments { get { return _tempToEmfPolynomSegments; } set { _tempToEmfPolynomSegments = value; } }
        /// <summary>
        /// 参考电极
        /// </summary>
        public new TC BaseTC { get; set; }
        /// <summary>
        /// True by default, so the inverse polynomials are used unless switched off.
        /// </summary>
        private bool _isInversePolynomialEnabled = true;
        /// <summary>
        /// 是否启用逆多项式直接计算
        /// </summary>
        public bool IsInversePolynomialEnabled { get { return _isInversePolynomialEnabled; } set { _isInversePolynomialEnabled = value; } }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="baseTC">参考电极</param>
        /// <param name="EtoTps">电动势转温度的多项式分段信息 [x分段] f(x)=a0+a1*x+a2*x^2+...+an*x^n</param>
        /// <param name="TtoEps">温度转电动势的多项式分段信息 [x分段] f(x)=a0+a1*x+a2*x^2+...+an*x^n</param>
        public StandardTC_Polynom(string id, string sn, string name, TC baseTC, List<PolynomSegment> EtoTps, List<PolynomSegment> TtoEps)
            : base(id, sn, name, baseTC, new Dictionary<double, double>())
        {
            // Segments and BaseTC are stored before the loop below, because TtoEFunction reads the
            // forward segments and falls back to BaseTC.
            EmfToTempPolynomSegments = EtoTps;
            TempToEmfPolynomSegments = TtoEps;
            BaseTC = baseTC;
            //初始化EmfRange
            foreach (PolynomSegment item in EmfToTempPolynomSegments)
            {
                // Each inverse segment's emf bounds come from the forward polynomial at its
                // temperature bounds. For the B inverse segment 630.615–1820, they are the forward
                // emf at those two temperatures.
                item.EmfRangeHigh = TtoEFunction(item.RangeHigh);
                item.EmfRangeLow = TtoEFunction(item.RangeLow);
            }
            // Replaces whatever the base constructor stored with the emf at the three fixed
            // temperatures named by the base class.
            this.SensorParameter = new Dictionary<double, double>();
            SensorParameter.Add(Zn_T_C, TtoEFunction(Zn_T_C));
            SensorParameter.Add(Al_T_C, TtoEFunction(Al_T_C));
            SensorParameter.Add(Cu_T_C, TtoEFunction(Cu_T_C));
        }

        #region 摄氏温度 t 转 mv电势值
        /// <summary>
        /// 摄氏温度 转 mv电势值
        /// </summary>
        /// <param name="t">摄氏温度T值</param>
        /// <returns></returns>
        private double TtoEFunction(double t)
        {
            int i;
            double temp = Double.NaN;
            foreach (PolynomSegment item in TempToEmfPolynomSegments)
            {
                if (item == null) continue;
                // Bounds are inclusive and the first match wins, so at a shared bound such as
                // 1064.18 in the S table the lower segment is used.
                if (t >= item.RangeLow && t <= item.RangeHigh)
                {
                    if (item.PolynomialCoefficient != null && item.PolynomialCoefficient.Length > 0)
                    {
                        //霍纳算法
                        i = item.PolynomialCoefficient.Length - 1;
                        temp = item.PolynomialCoefficient[i];
                        for (; i >= 1; i--)
                        {
                            temp = t * temp + item.PolynomialCoefficient[i - 1];
                        }
                    }
                    // A matching segment without coefficients still ends the search, leaving NaN
                    // for the fallback.
                    break;
                }
            }
            // Inputs no segment covers, such as below -50 °C for S, go to BaseTC.
            if (Double.IsNaN(temp))
                temp = BaseTC.ConvertToElectrical(t);
            return temp;
        }
        #endregion

        #region mv电势值  转 摄氏温度 t
        /// <summary>
        /// 直接计算电动势转摄式温度，多项式函数
        /// </summary>
        /// <param name="mv">欲转换的电动势</param>
        /// <param name="tRef">参考温度，通常为热电偶冷端温度</param>
        /// <returns></returns>
        private double EtoTFunction(double mv, double tRef)
        {
            int i;
            double temp = Double.NaN;
            // The measured emf is made absolute by adding the polynomial emf at the reference
            // temperature. With tRef 25 °C and mv 1.0, the lookup uses E(25) + 1.0.
            double emfReal = TtoEFunction(tRef) + mv;
            foreach (PolynomSegment item in EmfToTempPolynomSegments)
            {
                if (item == null) continue;
                // Picks the first inverse segment whose precomputed emf bounds contain the total,
                // inclusively.
                if (emfReal >= item.EmfRangeLow && emfReal <= item.EmfRangeHigh)
                {
                    if (item.PolynomialCoefficient != null && item.PolynomialCoefficient.Length > 0)
                    {
                        //霍纳算法
                        i = item.PolynomialCoefficient.Length - 1;
                        // The same Horner evaluation as in TtoEFunction, in emf instead of
                        // temperature.
                        temp = item.PolynomialCoefficient[i];
                        for (; i >= 1; i--)
                        {
                            temp = emfReal * temp + item.PolynomialCoefficient[i - 1];
                        }
                    }
                    break;
                }
            }
            // The fallback receives the original mv and tRef, not emfReal.
            if (Double.IsNaN(temp))
                temp = BaseTC.ConvertToTemperature(mv, tRef);
            return temp;
        }
        protected override double EtoTFunc(double elecParam, double cjcCelsius)
        {
            if (IsInversePolynomialEnabled)
            {
                // EtoTFunction is used directly; clearing the flag sends the inverse to the base
                // class solver with ErrorTol.
                return EtoTFunction(elecParam, cjcCelsius);
            }
            else
            {
                return StandardTCEtoTemp(elecParam, cjcCelsius, ErrorTol);
            }
        }
        #endregion

        /// <summary>
        /// 温度 to 电动势
        /// </summary>
        protected override double TtoEFunc(double celsius)
        {
            // No correction is applied; the forward polynomial is the whole definition.
            return TtoEFunction(celsius);
        }

    }
}

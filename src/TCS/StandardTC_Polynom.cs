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
                new PolynomSegment(-50.000, 250.000, new []{0, 184.94946000, -80.0504062, 102.23743, -152.248592, 188.821343, -159.085941, 82.302788, -23.4181944, 2.7978626}),
                new PolynomSegment(250.000, 1064.18, new []{12.91507177, 146.62988630, -15.34713402, 3.145945973, -0.416325783900000000, 0.031879637710, -0.001291637500, 0.0000218347508700, -0.000000144737951100, 0.000000008211272125}),
                new PolynomSegment(1064.18, 1664.5, new []{-80.87801117, 162.15731040, -8.536869453, 0.471968697600000000, -0.014416936659999999, 0.000208161889, 0, 0, 0, 0}),
                new PolynomSegment(1664.5, 1768.1, new []{53338.75126, -12358.92298, 1092.657613, -42.6569368600000000, 0.6247205420000000, 0, 0, 0, 0, 0}),
            }, new List<PolynomSegment>{
                new PolynomSegment(-50.000, 1064.18, new []{0, 0.005403133086310000, 0.000012593428974000, -2.3247796868899998e-08, 3.22028823036e-11, -3.31465196389e-14, 2.55744251786e-17, -1.25068871393e-20, 2.71443176145e-24}),
                new PolynomSegment(1064.18, 1664.5, new []{1.329004440850000000, 0.003345093113440000, 0.0000065480519281800000, -1.64856259209e-09, 1.29989605174e-14, 0, 0, 0, 0}),
                new PolynomSegment(1664.5, 1768.1, new []{146.628232636, -0.258430516752, 0.000163693574641, -3.30439046987e-08, -9.43223690612e-15, 0, 0, 0, 0})
            });
        /// <summary>
        /// B型
        /// </summary>
        public static readonly StandardTC_Polynom TCPolynom_B = new StandardTC_Polynom(string.Empty, string.Empty, "B", TC.B,
            new List<PolynomSegment>{
                new PolynomSegment(250.000, 700.00, new []{098.423321, 699.7150000, -847.6530400, 1005.2644000, -833.45952000, 455.08542000, -155.23037000, 29.88675000, -2.474286000}),
                new PolynomSegment(700.000, 1820.0, new []{213.15071000, 285.1050400, -52.742887000, 9.91608040, -1.296530300, 0.111958700000000, -0.006062519900000000, 0.000186616960, -0.000002487858500}),
            }, new List<PolynomSegment>{
                new PolynomSegment(0.000, 630.615, new []{0, -0.0002465081834600000, 0.0000059040421171000, -1.3257931636e-09, 1.5668291901e-12, -1.694452924e-15, 6.2990347094e-19, 0, 0}),
                new PolynomSegment(630.615, 1820.0, new []{-3.8938168621, 0.02857174747, -0.000084885104785, 0.00000015785280163999999, -1.6835344864e-10, 1.1109794013e-13, -4.4515431033e-17, 9.8975640821e-21, -9.3791330289e-25}),
            });
        /// <summary>
        /// R 型
        /// </summary>
        public static readonly StandardTC_Polynom TCPolynom_R = new StandardTC_Polynom(string.Empty, string.Empty, "R", TC.R,
            new List<PolynomSegment>{
                new PolynomSegment(-050.000, 250.000, new []{0, 188.91380000, -93.83529, 130.68619, -227.0358, 351.45659, -389.539, 282.39471, -126.07281, 31.353611, -3.31877690}),
                new PolynomSegment(250.000, 1200.0, new []{13.34584505, 147.26445730, -18.44024844, 4.031129726, -0.62494283600000000, 0.064684120460, -0.004458750426, 0.000199471014900, -0.000005313401790, 0.000000064819762170, 0}),
                new PolynomSegment(1200.00, 1664.5, new []{-81.99599416, 155.39620420, -8.342197663, 0.427943354900000000, -0.011915779100000000, 0.000149229009100, 0, 0, 0, 0, 0}),
                new PolynomSegment(1664.50, 1768.1, new []{34061.77836, -7023.729171, 558.2903813, -19.5239463500000000, 0.2560740231, 0, 0, 0, 0, 0, 0}),
            }, new List<PolynomSegment>{
                new PolynomSegment(-050.000, 1064.18, new []{0, 0.005289617297650000, 0.0000139166589782, -2.38855693017e-08, 3.56916001063e-11, -4.62347666298e-14, 5.00777441034e-17, -3.73105886191e-20, 1.57716482367e-23, -2.81038625251e-27}),
                new PolynomSegment(1064.18, 1664.5, new []{2.951579253160000000, -0.002520612513320000, 0.000015956450186500000, -7.64085947576e-09, 2.05305291024e-12, -2.93359668173e-16, 0, 0, 0, 0}),
                new PolynomSegment(1664.50, 1768.1, new []{152.232118209, -0.2688198885450000, 0.000171280280471, -3.45895706453e-08, -9.3463397104600e-15, 0, 0, 0, 0, 0}),
            });
        #endregion

        private List<PolynomSegment> _emfToTempPolynomSegments = new List<PolynomSegment>();
        /// <summary>
        /// 电动势转换温度值的多项式计算表达式
        /// [x分段] f(x)=a0+a1*x+a2*x^2+...+an*x^n
        /// </summary>
        public List<PolynomSegment> EmfToTempPolynomSegments { get { return _emfToTempPolynomSegments; } set { _emfToTempPolynomSegments = value; } }

        private List<PolynomSegment> _tempToEmfPolynomSegments = new List<PolynomSegment>();
        /// <summary>
        /// 温度转换为电动势值的多项式计算表达式
        /// [x分段] f(x)=a0+a1*x+a2*x^2+...+an*x^n
        /// </summary>
        public List<PolynomSegment> TempToEmfPolynomSegments { get { return _tempToEmfPolynomSegments; } set { _tempToEmfPolynomSegments = value; } }
        /// <summary>
        /// 参考电极
        /// </summary>
        public TC BaseTC { get; set; }
        private bool _IsInversePolynomialEnabled = true;
        /// <summary>
        /// 是否启用逆多项式直接计算
        /// </summary>
        public bool IsInversePolynomialEnabled { get { return _IsInversePolynomialEnabled; } set { _IsInversePolynomialEnabled = value; } }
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
            EmfToTempPolynomSegments = EtoTps;
            TempToEmfPolynomSegments = TtoEps;
            BaseTC = baseTC;
            //初始化EmfRange
            foreach (PolynomSegment item in EmfToTempPolynomSegments)
            {
                // Segment EMF bounds are derived from the temperature-to-EMF polynomial, so
                // TempToEmfPolynomSegments must be set before this loop runs.
                item.EmfRangeHigh = TtoEFunction(item.RangeHigh);
                item.EmfRangeLow = TtoEFunction(item.RangeLow);
            }
            this.SensorParameter = new Dictionary<double, double>();
            // Reference EMFs at the three fixed points, computed from this polynomial set rather
            // than measured.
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
                // Segments are tested in list order and bounds are inclusive, so a shared boundary
                // temperature uses the earlier segment.
                if (t >= item.RangeLow && t <= item.RangeHigh)
                {
                    if (item.PolynomialCoefficient != null && item.PolynomialCoefficient.Length > 0)
                    {
                        //霍纳算法
                        i = item.PolynomialCoefficient.Length - 1;
                        // Horner evaluation: coefficients are ordered a0..an, so for a 3-term
                        // array the value is a0 + t·(a1 + t·a2).
                        temp = item.PolynomialCoefficient[i];
                        for (; i >= 1; i--)
                        {
                            temp = t * temp + item.PolynomialCoefficient[i - 1];
                        }
                    }
                    break;
                }
            }
            // Outside every segment, or with empty coefficients, the value falls back to the base
            // thermocouple.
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
            // The polynomial is in absolute EMF, so the cold-junction EMF is added to the measured
            // voltage first.
            double emfReal = TtoEFunction(tRef) + mv;
            foreach (PolynomSegment item in EmfToTempPolynomSegments)
            {
                if (item == null) continue;
                if (emfReal >= item.EmfRangeLow && emfReal <= item.EmfRangeHigh)
                {
                    if (item.PolynomialCoefficient != null && item.PolynomialCoefficient.Length > 0)
                    {
                        //霍纳算法
                        i = item.PolynomialCoefficient.Length - 1;
                        temp = item.PolynomialCoefficient[i];
                        for (; i >= 1; i--)
                        {
                            temp = emfReal * temp + item.PolynomialCoefficient[i - 1];
                        }
                    }
                    break;
                }
            }
            if (Double.IsNaN(temp))
                temp = BaseTC.ConvertToTemperature(mv, tRef);
            return temp;
        }
        protected override double EtoTFunc(double elecParam, double cjcCelsius)
        {
            // When disabled, the inverse is solved numerically from TtoEFunc instead of using the
            // inverse polynomial.
            if (IsInversePolynomialEnabled)
            {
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
            return TtoEFunction(celsius);
        }

    }
}

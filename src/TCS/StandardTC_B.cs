/*
 * Computes a thermocouple's emf as BaseTC's emf plus a correction, and inverts it, using one of
 * two methods that the constructor picks through STCType. In fixed-point correction, each
 * calibration point in SensorParameter becomes a deviation from BaseTC, stored in GEA. Conversions
 * to emf then choose or blend a deviation by temperature band, and conversion back bisects around
 * BaseTC's own inverse. Coefficient correction adds a polynomial in temperature and leaves the
 * inverse to the base class's StandardTCEtoTemp. Any other STCType makes both directions return
 * NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// B型（铂铑30-铂铑6）热电偶
    /// </summary>
    public class StandardTC_B : StandardTC
    {
        /// <summary>
        /// GEA[i] belongs to the i-th key of SensorParameter in enumeration order. The band lookup
        /// takes the first matching key, so it expects the keys in ascending temperature.
        /// </summary>
        private double[] _gEA;
        /// <summary>
        /// 定点修正法
        /// </summary>
        public double[] GEA
        {
            get { return _gEA; }
            set { _gEA = value; }
        }

        /// <summary>
        /// Element i multiplies celsius to the power i in the added polynomial.
        /// </summary>
        private double[] _coefficientCorrectionValues;
        /// <summary>
        /// 系数修正法
        /// </summary>
        public double[] CoefficientCorrectionValues
        {
            get { return _coefficientCorrectionValues; }
            set { _coefficientCorrectionValues = value; }
        }

        private StandardTCType stcType;

        #region 属性
        /// <summary>
        /// 国际温标类型
        /// </summary>
        public StandardTCType STCType { get { return stcType; } set { stcType = value; } }
        #endregion
        #region 构造函数
        /// <summary>
        /// B型热电偶定点修正法构造函数，基于一系列温度点和其对应的热电势值
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="tc"></param>
        /// <param name="sensorParam"></param>
        public StandardTC_B(string id, string sn, string name, TC tc, Dictionary<double, double> sensorParam)
            : base(id, sn, name, tc, sensorParam)
        {
            STCType = StandardTCType.FixedPointCorrection;
            GEA = null;
            // With no calibration points GEA stays null, and both fixed-point conversions return
            // NaN.
            if (SensorParameter != null && SensorParameter.Keys.Count > 0)
            {
                GEA = new double[SensorParameter.Count];
                var xList = SensorParameter.Keys.ToList();
                for (int i = 0; i < xList.Count; i++)
                {
                    // Deviation of the measured emf from BaseTC at the same temperature: 5.010 mV
                    // measured where BaseTC gives 5.000 mV stores 0.010.
                    GEA[i] = SensorParameter[xList[i]] - BaseTC.ConvertToElectrical(xList[i]);
                }
            }
        }
        /// <summary>
        /// B型热电偶系数修正法构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="tc"></param>
        /// <param name="coefficientCorrectionValues"></param>
        public StandardTC_B(string id, string sn, string name, TC tc, double[] coefficientCorrectionValues)
            : base(id, sn, name, tc, new Dictionary<double, double>())
        {
            // The base class gets an empty dictionary, so GEA is never filled and the fixed-point
            // path would return NaN.
            STCType = StandardTCType.CoefficientCorrection;
            CoefficientCorrectionValues = coefficientCorrectionValues;
        }
        #endregion
        #region 函数
        #region TtoE

        /// <summary>
        /// 温度 to 电动势
        /// 定点修正法
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        private double TtoEFunc_FixedPointCorrection(double celsius)
        {
            double mv = Double.NaN;
            if (GEA != null && GEA.Length > 0)
            {
                double x2 = 0.0; //分步计算，每一步骤均为温度区间修正值
                // Keys are read again here and must line up index for index with GEA.
                var xList = SensorParameter.Keys.ToArray();
                for (int i = 0; i < xList.Length; i++)
                {
                    // Finds the first point whose band, ending 30 degrees above it, reaches
                    // celsius.
                    if (celsius <= xList[i] + 30.0)
                    {
                        if (i == 0)
                        {
                            // Within 300 degrees below the first point the deviation is used flat;
                            // further below it is scaled. For example, with a first point at 400
                            // °C, 50 °C gets GEA[0]·27/377 and 10 °C gets GEA[0]·10/400.
                            if (celsius <= xList[i] + 30 && celsius >= xList[i] - 300) x2 = GEA[i];
                            else
                            {
                                // Below 23 °C the correction scales from zero at 0 °C, above 23 °C
                                // from zero at 23 °C.
                                if (celsius >= 23) x2 = GEA[i] * ((celsius - 23) / (xList[i] - 23));
                                else x2 = GEA[i] * celsius / xList[i];
                            }
                        }
                        else
                            x2 = GEA[i];
                        // Only the first matching band is used; later points apply their own
                        // deviation flat up to 30 degrees above them.
                        break;
                    }
                    else
                        if (celsius > xList[i] + 30.0 && //当test点大于定点温度30度
                            celsius < xList[i] + 70.0) //并且小于定点温度70度    当温度在30-70之间
                        {
                            // Between 30 and 70 degrees above a point, the deviation blends
                            // linearly into the next one over 40 degrees. At 450 °C after a point
                            // at 400 °C, the fraction is (450 − 400 − 30)/40 = 0.5. The last point
                            // has no successor and keeps its own value.
                            if (i == xList.Length - 1) x2 = GEA[i];
                            else x2 = GEA[i] + (GEA[i + 1] - GEA[i]) * ((celsius - xList[i] - 30.0) / 40.0);
                            break;
                        }
                        else if (i == xList.Length - 1) x2 = GEA[i];//最后一个定点之外，修正值取该定点的修正值
                    
                }
                // The base emf is taken only after the correction is chosen; a NaN from BaseTC is
                // returned uncorrected.
                mv = BaseTC.ConvertToElectrical(celsius);
                if (!double.IsNaN(mv))
                {
                    return mv + x2;
                }
            }
            return mv;
        }
        /// <summary>
        /// 温度 to 电动势
        /// 系数修正法
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        private double TtoEFunc_CoefficientCorrection(double celsius)
        {
            // The polynomial is added to BaseTC's emf. Math.Pow(0, 0) is 1, so element 0 applies
            // at every temperature. With {c0, c1} at 100 °C the added term is c0 + 100·c1.
            double mv = BaseTC.ConvertToElectrical(celsius);
            if (CoefficientCorrectionValues != null && CoefficientCorrectionValues.Length > 0)
            {
                for (int i = 0; i < CoefficientCorrectionValues.Length; i++)
                {
                    mv += (CoefficientCorrectionValues[i] * Math.Pow(celsius, i));
                }
            }
            return mv;
        }
        protected override double TtoEFunc(double celsius)
        {
            if (STCType == StandardTCType.FixedPointCorrection)
                return TtoEFunc_FixedPointCorrection(celsius);
            else if (STCType == StandardTCType.CoefficientCorrection)
                return TtoEFunc_CoefficientCorrection(celsius);
            else
                return Double.NaN;
        }
        #endregion
        #region EtoT
        /// <summary>
        /// 求解函数
        /// 该函数将电动势转变为摄式温度值
        /// mv to celsius
        /// </summary>
        /// <param name="elecParam">mv电压值</param>
        /// <param name="cjcCelsius">冷端温度</param>
        /// <returns></returns>
        private double EtoTFunc_FixedPointCorrection(double elecParam, double cjcCelsius)
        {
            double temp = Double.NaN;
            if (GEA != null && GEA.Length > 0)
            {
                // The emf at the cold-junction temperature is added, so the search below matches
                // the total emf against TtoEFunc.
                elecParam += TtoEFunc(cjcCelsius);
                // Totals at or below 0.002 under the first deviation return 25 directly, without
                // solving.
                if (elecParam <= GEA[0] - 0.002)
                    return 25;
                else
                {
                    // BaseTC's inverse gives the start value; the bracket begins 20 degrees either
                    // side of it.
                    var tpre = BaseTC.ConvertToTemperature(elecParam);
                    var count = 0;
                    var xMin = tpre - 20;
                    var xMax = tpre + 20;
                    var xMedium = tpre;
                    var yMin = TtoEFunc(xMin);
                    var yMax = TtoEFunc(xMax);
                    var yMedium = TtoEFunc(xMedium) - elecParam;
                    try
                    {
                        //求解方程：f(X)-elecParam=0
                        while (count <= 100 && Math.Abs(yMedium) > ErrorTol && yMedium != 0)
                        {
                            // Bisection on TtoEFunc − elecParam. Each pass re-evaluates both ends
                            // and the midpoint, then keeps the half where the midpoint and the
                            // lower end differ in sign. At most 101 passes run.
                            xMedium = (xMin + xMax) / 2.0;
                            yMedium = TtoEFunc(xMedium) - elecParam;
                            yMin = TtoEFunc(xMin) - elecParam;
                            yMax = TtoEFunc(xMax) - elecParam;
                            if (yMedium * yMin < 0.0)
                                xMax = xMedium;
                            else
                                xMin = xMedium;
                            count++;
                            //检测区间内是否有解
                            if ((yMedium > 0.0 && yMin > 0.0 && yMax > 0.0) || (yMedium < 0.0 && yMin < 0.0 && yMax < 0.0))
                            {
                                // When all three residuals share a sign, the root lies outside the
                                // bracket. The bracket is then rebuilt around the start value,
                                // widened by 20 degrees per pass made, for example ±60 after the
                                // third pass.
                                xMin = tpre - 20 * count; xMax = tpre + 20 * count;
                            }
                        }
                        // Running out of passes is accepted only if the bracket has shrunk until
                        // its midpoint equals an end; otherwise the result is NaN.
                        if (count > 100)
                        {
                            xMedium = (xMin + xMax) / 2.0;
                            if (xMedium == xMin || xMedium == xMax)
                                temp = xMedium;
                            else
                                temp = Double.NaN;
                        }
                        else
                            temp = xMedium;
                    }
                    catch
                    {
                        temp = Double.NaN;
                    }
                    return temp;
                }
            }
            else
                return temp;
        }
        protected override double EtoTFunc(double elecParam, double cjcCelsius)
        {
            // The fixed-point path solves against TtoEFunc with the bisection above; any other
            // STCType gives NaN.
            if (STCType == StandardTCType.FixedPointCorrection)
                return EtoTFunc_FixedPointCorrection(elecParam, cjcCelsius);
            else if (STCType == StandardTCType.CoefficientCorrection)
                return StandardTCEtoTemp(elecParam, cjcCelsius, ErrorTol);//系数修正法本身就是公式计算，没有必要在使用牛顿迭代法反求解方向方程
            else
                return Double.NaN;
        }
        #endregion
        #endregion
    }
}

/*
 * Computes a thermocouple's emf as BaseTC's emf plus a polynomial correction Σ c_i·t^i, and
 * converts back through the base class's StandardTCEtoTemp with ErrorTol. Only the
 * coefficient-correction type is handled; any other STCType makes both directions return NaN.
 */
using System;
using System.Collections.Generic;
namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// R型（铂铑13-铂）热电偶
    /// </summary>
    public class StandardTC_R : StandardTC
    {
        /// <summary>
        /// 系数修正法(由于B型和R型使用的是同一个查表公式，这里是共有的)
        /// </summary>
        private double[] _coefficientCorrectionValues;
        /// <summary>
        /// Element i multiplies celsius to the power i; null or empty leaves BaseTC's emf
        /// unchanged.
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
        /// R型热电偶系数修正法构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="tc"></param>
        /// <param name="coefficientCorrectionValues"></param>
        public StandardTC_R(string id, string sn, string name, TC tc, double[] coefficientCorrectionValues)
            : base(id, sn, name, tc, new Dictionary<double, double>())
        {
            // The base class gets an empty dictionary; STCType is set here so both conversions
            // take the coefficient path.
            STCType = StandardTCType.CoefficientCorrection;
            CoefficientCorrectionValues = coefficientCorrectionValues;
        }
        #endregion
        #region 函数
        #region TtoE

        /// <summary>
        /// 温度 to 电动势
        /// 系数修正法
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        private double TtoEFunc_CoefficientCorrection(double celsius)
        {
            double mv = BaseTC.ConvertToElectrical(celsius);
            if (CoefficientCorrectionValues != null && CoefficientCorrectionValues.Length > 0)
            {
                for (int i = 0; i < CoefficientCorrectionValues.Length; i++)
                {
                    // Math.Pow(celsius, 0) is 1, so element 0 is a constant offset. For example,
                    // {0.01, 0.0001} at 200 °C adds 0.01 + 0.0001·200 = 0.03.
                    mv += (CoefficientCorrectionValues[i] * Math.Pow(celsius, i));
                }
            }
            return mv;
        }
        protected override double TtoEFunc(double celsius)
        {
            // STCType has a public setter, so it can change after construction; anything but
            // CoefficientCorrection returns NaN here.
            if (STCType == StandardTCType.CoefficientCorrection)
                return TtoEFunc_CoefficientCorrection(celsius);
            else
                return Double.NaN;
        }
        #endregion
        #region EtoT
        protected override double EtoTFunc(double elecParam, double cjcCelsius)
        {
            // Delegates to the base class solver with ErrorTol; any other STCType gives NaN.
            if (STCType == StandardTCType.CoefficientCorrection)
                return StandardTCEtoTemp(elecParam,cjcCelsius,ErrorTol);//系数修正法本身就是公式计算，没有必要在使用牛顿迭代法反求解方向方程
            else
                return Double.NaN;
        }
        #endregion
        #endregion
    }
}

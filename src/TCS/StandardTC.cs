/*
 * Base for calibrated standard thermocouples built on a reference TC: subclasses supply the
 * temperature-to-EMF function and its inverse, and the public conversions only forward to them. A
 * shared helper inverts the forward function with CVDEquation.GetRoot, starting from the reference
 * thermocouple's temperature for the same EMF. ErrorTol is static, so a change affects every
 * instance.
 */
using System;
using System.Collections.Generic;
using SelreFen.Formulae.Temperature.RTDS;

namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// 标准热电偶基类
    /// </summary>
    public abstract class StandardTC
    {
        /// <summary>
        /// 锌凝固点[Cel]
        /// </summary>
        public const double Zn_T_C = 419.527;
        /// <summary>
        /// 铝凝固点[Cel]
        /// </summary>
        public const double Al_T_C = 660.323;
        /// <summary>
        /// 铜凝固点[Cel]
        /// </summary>
        public const double Cu_T_C = 1084.62;

        private static double errorTol = 0.000000001;
        /// <summary>
        /// 计算精度要求[mV]
        /// </summary>
        public static double ErrorTol { get { return errorTol; } set { errorTol = value; } }

        private TC baseTC;
        /// <summary>
        /// 参考电极
        /// </summary>
        public TC BaseTC { get { return baseTC; } protected set { baseTC = value; } }

        private Dictionary<double, double> sensorParameter;
        /// <summary>
        /// 传感器参数：温度[Cel] → 热电势[mV]
        /// </summary>
        public Dictionary<double, double> SensorParameter { get { return sensorParameter; } protected set { sensorParameter = value; } }

        protected StandardTC(string id, string sn, string name, TC tc, Dictionary<double, double> sensorParam)
        {
            BaseTC = tc;
            SensorParameter = sensorParam;
        }

        /// <summary>
        /// 摄氏温度 转 mV电势值（冷端0摄氏度）
        /// </summary>
        public double ConvertToElectrical(double celsius)
        {
            return TtoEFunc(celsius);
        }

        /// <summary>
        /// mV电势值 转 摄氏温度
        /// </summary>
        /// <param name="mv">mv电压值</param>
        /// <param name="cjcCelsius">冷端温度</param>
        public double ConvertToTemperature(double mv, double cjcCelsius)
        {
            return EtoTFunc(mv, cjcCelsius);
        }

        protected abstract double TtoEFunc(double celsius);

        protected abstract double EtoTFunc(double elecParam, double cjcCelsius);

        /// <summary>
        /// 牛顿迭代法求解 TtoEFunc(t) = elecParam + TtoEFunc(cjcCelsius)，以参考电极的温度为初值
        /// </summary>
        protected double StandardTCEtoTemp(double elecParam, double cjcCelsius, double tol)
        {
            const double h = 0.001;
            // The reading is taken against a cjcCelsius cold junction, so that junction's EMF is
            // added to compare with TtoEFunc, which is referenced to 0 °C.
            double emf = elecParam + TtoEFunc(cjcCelsius);
            int k;
            // The derivative is a central difference over ±0.001 °C; if emf is outside the
            // reference thermocouple's range, the starting guess passed in is NaN.
            return CVDEquation.GetRoot((t, e) => TtoEFunc(t) - e, emf,
                t => (TtoEFunc(t + h) - TtoEFunc(t - h)) / (2.0 * h),
                BaseTC.ConvertToTemperature(emf), 50, tol, out k);
        }
    }
}

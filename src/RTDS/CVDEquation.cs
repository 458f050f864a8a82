/*
 * Converts between a resistance thermometer's resistance and its Celsius temperature using R0 and
 * the coefficients A, B and C. Temperature to resistance goes through RTD.Pt_TtoR. Resistance to
 * temperature uses the quadratic closed form at or above R0, and Newton iteration on the full
 * quartic below R0, starting at 0 °C. Every public conversion turns an exception into NaN. When
 * CaliData holds points, the out overload also reports the temperature minus a linear correction,
 * while still returning the raw value. The shorter constructors fix the range at -200 to 850 °C
 * and derive the resistance limits from the coefficients.
 */
using System;
using System.Collections.Generic;
using SelreFen.Formulae.Calculator;

namespace SelreFen.Formulae.Temperature.RTDS
{
    /// <summary>
    /// CVD型热电阻（铂电阻，铜电阻等）
    /// </summary>
    public class CVDEquation : RTD
    {
        /// <summary>
        /// Static, so it is shared by every instance and by the Newton solver below; changing it
        /// affects all conversions at once.
        /// </summary>
        private static double errorTol= 0.000000001;
        /// <summary>
        /// 计算精度要求
        /// </summary>
        public static double ErrorTol
        {
            // Zero, negative and NaN settings all fall back to 1e-9, because the comparison with
            // 0.0 is false for each of them.
            get { return errorTol > 0.0 ? errorTol : 0.000000001; }
            set { errorTol = value; }
        }

        private double a;
        /// <summary>
        /// 常数A
        /// </summary>
        public double A { get { return a; } protected set { a = value; } }

        private double b;
        /// <summary>
        /// 常数B
        /// </summary>
        public double B { get { return b; } protected set { b = value; } }
        
        private double c;
        /// <summary>
        /// 常数C
        /// </summary>
        public double C { get { return c; } protected set { c = value; } }

        /// <summary>
        /// 最小电阻值
        /// </summary>
        public override double EMin
        {
            get
            {
                // Recomputed from TMin on every read, so it follows R0, A, B and C; a failed
                // conversion yields NaN.
                return ConvertToElectrical(TMin);
            }
        }
        /// <summary>
        /// 最大电阻值
        /// </summary>
        public override double EMax
        {
            get
            {
                return ConvertToElectrical(TMax);
            }
        }

        #region Constructor
        public CVDEquation(string id, string sn, string name, string officalName, int temperatureUnitId,
                           double r0,
                           double a, double b, double c,
                           double eMin, double eMax,
                           double tMin, double tMax)
            : base(id, sn, name, officalName, temperatureUnitId, r0, eMin, eMax, tMin, tMax)
        {
            this.A = a; this.B = b; this.C = c;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="officalName"></param>
        /// <param name="temperatureUnitId"></param>
        /// <param name="r0">基础电阻值[a*1000]</param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="eMin">温度量程较低点对应的电阻值</param>
        /// <param name="eMax">温度量程较高点对应的电阻值</param>
        /// <param name="tMin">温度量程下限</param>
        /// <param name="tMax">温度量程高限</param>
        /// <param name="caliData">校准数据</param>
        public CVDEquation(string id, string sn, string name, string officalName, int temperatureUnitId,
                           double r0,
                           double a, double b, double c,
                           double eMin, double eMax,
                           double tMin, double tMax,
                           Dictionary<double, double> caliData)
            : base(id, sn, name, officalName, temperatureUnitId, r0, eMin, eMax, tMin, tMax)
        {
            this.A = a; this.B = b; this.C = c;
            // The dictionary is kept as passed. When it is non-empty, it drives the correction in
            // ConvertToTemperature(ohm, out afterCali).
            CaliData = caliData;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="r0"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        public CVDEquation(string id, string sn, string name, 
                            double r0, 
                            double a, double b, double c)
            : base(id, sn, name, name, 1001, r0, 0.0, 10000.0, -200.0, 850.0)
        {
            // The coefficients must be set before the two ConvertToElectrical calls below, since
            // both evaluate the equation with them.
            this.A = a; this.B = b; this.C = c;
            // Evaluated one degree inside the fixed range, at -199 and 849 °C. A NaN or infinite
            // result falls back to 0 and 10000 ohm, the values passed to the base constructor.
            double emin = ConvertToElectrical(base.TMin + 1.0);
            if (Double.IsNaN(emin) || Double.IsInfinity(emin))
                EMin = 0.0;
            else
                EMin = emin;
            double emax = ConvertToElectrical(base.TMax - 1.0);
            if (Double.IsNaN(emax) || Double.IsInfinity(emax))
                EMax = 10000.0;
            else
                EMax = emax;  
        }
        /// <param name="id"></param>
        /// <param name="sn"></param>
        /// <param name="name"></param>
        /// <param name="r0"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="caliData"></param>
        public CVDEquation(string id, string sn, string name,
                            double r0,
                            double a, double b, double c,
                            Dictionary<double, double> caliData)
            : this(id, sn, name, r0, a, b, c)
        {
            // Chains to the constructor above first, so the resistance limits are derived before
            // the calibration data is attached.
            CaliData = caliData;
        }
        #endregion
        /// <summary>
        /// 根据传入的电阻值R[Ohm]计算其对应的温度T[Cel]
        /// </summary>
        /// <param name="ohm"></param>
        /// <returns></returns>
        public override double ConvertToTemperature(double ohm)
        {
            try
            {
                // Any exception from the solver becomes NaN. NaN, infinite and out-of-range inputs
                // come back as NaN or an infinity without throwing.
                return Pt_RtoTemp(ohm);
            }
            catch
            {
                return Double.NaN;
            }
        }
        /// <summary>
        /// 根据传入的电阻值R[Ohm]计算其对应的温度T[Cel]
        /// </summary>
        /// <param name="ohm"></param>
        /// <param name="afterCali"></param>
        /// <returns></returns>
        public override double ConvertToTemperature(double ohm, out double afterCali)
        {
            double result = ConvertToTemperature(ohm);
            // With no usable correction, afterCali equals the raw result. Otherwise the helper's
            // value is subtracted, so a raw 100.0 with a correction of 0.2 gives 99.8. The return
            // value is the uncorrected temperature.
            if (Double.IsNaN(result) || CaliData == null || CaliData.Count == 0)
                afterCali = result;
            else
                afterCali = result - CalculateLinearCalHelper.GetLinearCalCorrectValue(result, CaliData);
            return result;
        }
        /// <summary>
        /// 根据传入的电阻值R[Ohm]计算其对应的温度T[Cel]
        /// </summary>
        /// <param name="ohm">电阻数据}</param>
        /// <returns></returns>
        public override double ConvertToTemperature(params double[] ohm)
        {
            // Only the first element is used; an empty array throws IndexOutOfRangeException,
            // which is not caught here.
            return ConvertToTemperature(ohm[0]);
        }
        /// <summary>
        /// 根据传入的电阻值R[Ohm]计算其对应的温度T[Cel]
        /// </summary>
        /// <param name="ohm"></param>
        /// <param name="afterCali"></param>
        /// <returns></returns>
        public override double ConvertToTemperature(out double afterCali, params double[] ohm)
        {
            return ConvertToTemperature(ohm[0], out afterCali);
        }
        
        /// <summary>
        /// 根据传入的温度T[Cel]计算其对应的电阻值R[Ohm]
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        public override double ConvertToElectrical(double celsius)
        {
            try
            {
                // Exceptions from RTD.Pt_TtoR become NaN, which the short constructors detect and
                // replace.
                return RTD.Pt_TtoR(celsius, R0, A, B, C);
            }
            catch
            {
                return Double.NaN;
            }
        }
        /// <summary>
        /// 根据传入的温度T[Cel]计算其对应的电阻值R[Ohm]
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        public override double ConvertToElectrical(params double[] celsius)
        {
            return ConvertToElectrical(celsius[0]);
        }

        /*CVD温度电阻公式 -200【Rmin】 0.0【R0】 100.0 ;
         * 当温度在0-100摄氏度之间时， R = r0(1 + A T + B T2)
         * 当温度在-200-0摄氏度之间时  R = r0[1+AT+BT2+C*(T-100.0)T3]
         * 
         * 由于-200-0的温度条件系数c和R0同时为负数，故需要进行逻辑判断
         * 
         * 当温度为a*T^4+b*T^3+c*T^2+d*T+e = 0 四阶方程， 需使用牛顿迭代法求解
         */
        private double Pt_RtoTemp(double r)
        {
            // NaN and infinities are returned unchanged, so they never reach either solver.
            if (Double.IsNaN(r) || Double.IsNegativeInfinity(r) || Double.IsPositiveInfinity(r))
                return r;

            // At or above R0 the C term is left out, and R/R0 = 1 + A·T + B·T² is solved as B·T² +
            // A·T + (1 − r/R0) = 0.
            if (r >= R0)
            {
                double tr;
                double delta = A * A - 4.0 * B * (1.0 - r / R0);
                if (delta >= 0)
                {
                    // Takes the root with +√delta. At r = R0, delta is A², so with positive A the
                    // result is (A − A)/(2B) = 0 °C.
                    tr = (Math.Sqrt(delta) - A) / (2.0 * B);
                }
                else
                {
                    // A negative discriminant means no real temperature fits the quadratic; it is
                    // reported as positive infinity.
                    tr = Double.PositiveInfinity;
                }
                return tr;
            }
            else
            {
                // The resistance at -205 °C is the lowest accepted value. A reading below it, or
                // coefficients for which R0 does not exceed it, gives negative infinity without
                // running the Newton search.
                var eMin = RTD.Pt_TtoR(-205.0, R0, A, B, C);
                if(R0<=eMin || r<eMin)
                    return Double.NegativeInfinity;
                int k;
                // Newton iteration from 0 °C with at most 50 steps and the shared ErrorTol; the
                // iteration count is discarded.
                return GetRoot(GetCVDFunRaw, r, GetCVDRDerivativeFun, 0, 50, ErrorTol, out k);
            }
        }

        /// <summary>
        /// -200-0摄氏度时计算温度公式
        /// </summary>
        /// <param name="T">摄氏度</param>
        /// <param name="r">[Ohm]电阻值</param>
        /// <returns></returns>
        private double GetCVDFunRaw(double T, double r)
        {
            // Residual R(T) − r of the full equation, including the C·(T − 100)·T³ term; its zero
            // is the temperature sought.
            return -r + R0 * (1.0 + A * T + B * T * T + C * (T - 100.0) * T * T * T);
        }
        /// <summary>
        /// 温度方程的求导式： dR/dT
        /// </summary>
        /// <param name="T"></param>
        /// <returns></returns>
        private double GetCVDRDerivativeFun(double T)
        {
            // Binds this instance's R0, A, B and C so the static derivative fits the one-argument
            // delegate GetRoot takes.
            return GetCVDRDerivativeFunRaw(T, R0, A, B, C);
        }
        /// <summary>
        /// 温度方程的求导式： dR/dT
        /// </summary>
        /// <param name="T"></param>
        /// <param name="R0">[Ohm]0度摄氏度时候的基础电阻值</param>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="C"></param>
        /// <returns></returns>
        private static double GetCVDRDerivativeFunRaw(double T, double R0, double A, double B, double C)
        {
            // Differentiates R0·(1 + A·T + B·T² + C·T⁴ − 100·C·T³) term by term, giving A + 2B·T −
            // 300C·T² + 4C·T³. It has no r because r is a constant in the residual.
            return R0 * (A + 2.0 * B * T - 300.0 * C * T * T + 4.0 * C * T * T * T);
        }
        /// <summary>
        /// 求解 F(x)=0的根 ： 使用最简牛顿迭代法
        /// </summary>
        /// <param name="fun">核心方程</param>
        /// <param name="r">[Ohm]电阻值</param>
        /// <param name="derivativeFun">求导方程</param>
        /// <param name="p0">初始迭代值，需在该方程的解域之中</param>
        /// <param name="n">让步点，循环n后还没解直接退出</param>
        /// <param name="tol">容许范围</param>
        /// <param name="k">返回迭代次数</param>
        /// <returns></returns>
        public static double GetRoot(Func<double, double, double> fun, double r, Func<double, double> derivativeFun, double p0, int n, double tol, out int k)
        {
            // After a converged break, k holds the number of steps taken; when all n steps run
            // out, the loop leaves it at n + 1.
            k = 0;
            double p = p0;
            for (k = 1; k <= n; k++)
            {
                // One Newton step from the current estimate. A zero derivative makes p infinite
                // and ends the search with NaN two lines below.
                p = p0 - fun(p0, r) / derivativeFun(p0);//牛顿法重点公式
                // Convergence is judged by step size, not by the residual. The last p is returned
                // even when n steps pass without convergence.
                if (Math.Abs(p0 - p) < tol)
                    break;
                p0 = p;
                if (Double.IsNaN(p) || Double.IsInfinity(p))
                    return Double.NaN;
            }
            return p;
        }

        #region 二分法求根
        public static double GetRoot(Func<double, double> fun, double a, double b, int n, double tol, out int k)
        {
            // Bisection needs a sign change between fun(a) and fun(b); without one it returns NaN
            // with k = 0.
            k = 0;
            double fa = fun(a);
            double fb = fun(b);
            if (fa * fb < 0.0)
            {
                double p = Double.NaN;
                for (k = 1; k <= n; k++)
                {
                    // Each pass halves [a, b]. It stops on an exact zero or once the half-width
                    // drops below tol, and returns the last midpoint, or NaN when n is below 1.
                    p = (a + b) / 2.0;
                    double fp = fun(p);
                    if (fp == 0 || (b - a) / 2.0 < tol)
                    {
                        break;
                    }
                    // Keeps the half whose ends differ in sign. fa is not refreshed when a moves,
                    // because a only moves to a point whose value has the same sign.
                    if (fa * fp < 0) b = p;
                    else a = p;
                    //调试
                    Console.WriteLine(string.Format("k = {0}, a = {1}, b = {2}", k, a, b));
                }
                return p;
            }
            else return Double.NaN;
        }
        #endregion
        /// <summary>
        /// 比较两个CVD热电阻是否相同
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equal when the same object, or when names match ignoring case, R0 matches after
            // scaling by 10^6 and truncating to int, and A, B and C are exactly equal. CaliData is
            // not compared. For example, R0 values of 100.0000004 and 100.0000001 both become
            // 100000000.
            CVDEquation other = obj as CVDEquation;
            if (obj == this)
                return true;
            else if (other != null)
                return string.Equals(other.Name, this.Name, StringComparison.OrdinalIgnoreCase)
                        && (int)(this.R0 * Math.Pow(10, 6)) == (int)(other.R0 * Math.Pow(10, 6))
                        //exclude the check of CaliData item
                        && object.Equals(A, other.A) && object.Equals(B, other.B)
                        && object.Equals(C, other.C);
            else
                return false;
        }
    }
}

/*
 * Base for resistance thermometers: keeps identity fields, the 0 °C resistance, resistance and
 * temperature limits and an optional calibration table, declares the conversions each subclass
 * must supply, and offers the Callendar–Van Dusen forward formula as a static helper. Everything
 * except CaliData is assigned through protected setters, here once in the constructor; EMin and
 * EMax are virtual so a subclass can derive them.
 */
using System.Collections.Generic;

namespace SelreFen.Formulae.Temperature
{
    /// <summary>
    /// 热电阻基类
    /// </summary>
    public abstract class RTD
    {
        private string id;
        public string Id { get { return id; } protected set { id = value; } }

        private string sn;
        public string SN { get { return sn; } protected set { sn = value; } }

        private string name;
        public string Name { get { return name; } protected set { name = value; } }

        private string officalName;
        public string OfficalName { get { return officalName; } protected set { officalName = value; } }

        private int temperatureUnitId;
        public int TemperatureUnitId { get { return temperatureUnitId; } protected set { temperatureUnitId = value; } }

        private double r0;
        /// <summary>
        /// 0摄氏度时的基础电阻值[Ohm]
        /// </summary>
        public double R0 { get { return r0; } protected set { r0 = value; } }

        private double eMin;
        /// <summary>
        /// 最小电阻值
        /// </summary>
        public virtual double EMin { get { return eMin; } protected set { eMin = value; } }

        private double eMax;
        /// <summary>
        /// 最大电阻值
        /// </summary>
        public virtual double EMax { get { return eMax; } protected set { eMax = value; } }

        private double tMin;
        /// <summary>
        /// 温度量程下限
        /// </summary>
        public double TMin { get { return tMin; } protected set { tMin = value; } }

        private double tMax;
        /// <summary>
        /// 温度量程高限
        /// </summary>
        public double TMax { get { return tMax; } protected set { tMax = value; } }

        private Dictionary<double, double> caliData;
        /// <summary>
        /// 校准数据：温度 → 修正值
        /// </summary>
        public Dictionary<double, double> CaliData { get { return caliData; } set { caliData = value; } }

        protected RTD(string id, string sn, string name, string officalName, int temperatureUnitId,
                      double r0, double eMin, double eMax, double tMin, double tMax)
        {
            Id = id; SN = sn; Name = name; OfficalName = officalName; TemperatureUnitId = temperatureUnitId;
            R0 = r0; EMin = eMin; EMax = eMax; TMin = tMin; TMax = tMax;
        }

        public abstract double ConvertToTemperature(double ohm);
        /// <summary>
        /// The afterCali overloads also return the calibrated temperature; the tests expect it to
        /// equal the plain result when no calibration table was given.
        /// </summary>
        public abstract double ConvertToTemperature(double ohm, out double afterCali);
        public abstract double ConvertToTemperature(params double[] ohm);
        public abstract double ConvertToTemperature(out double afterCali, params double[] ohm);
        public abstract double ConvertToElectrical(double celsius);
        public abstract double ConvertToElectrical(params double[] celsius);

        /// <summary>
        /// CVD公式：温度T[Cel]转电阻R[Ohm]
        /// t ≥ 0: R = r0(1 + A·t + B·t²)；t &lt; 0: R = r0[1 + A·t + B·t² + C·(t − 100)·t³]
        /// </summary>
        public static double Pt_TtoR(double t, double r0, double a, double b, double c)
        {
            // t = 0 takes this branch and gives r0. Example with r0 = 100, a = 3.9083e-3, b =
            // -5.775e-7 at t = 100: 100·(1 + 0.39083 − 0.005775) = 138.5055 Ω.
            if (t >= 0.0)
                return r0 * (1.0 + a * t + b * t * t);
            // Example at t = −100 with c = −4.183e-12: the extra term is c·(−200)·(−1e6) =
            // −8.366e-4, so R = 100·(0.603395 − 0.0008366) = 60.2558 Ω.
            return r0 * (1.0 + a * t + b * t * t + c * (t - 100.0) * t * t * t);
        }
    }
}

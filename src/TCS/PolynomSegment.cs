/*
 * Describes one piece of a piecewise polynomial: a closed Celsius interval and coefficients from
 * the constant term upward, which TC evaluates by Horner's rule. Interval and coefficients are
 * fixed at construction; the EMF bounds are settable and stay 0 unless assigned.
 */
namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// 多项式分段：[RangeLow, RangeHigh] 内 f(x)=a0+a1*x+a2*x^2+...+an*x^n
    /// </summary>
    public class PolynomSegment
    {
        private double rangeLow;
        /// <summary>
        /// 温度下限[Cel]
        /// </summary>
        public double RangeLow { get { return rangeLow; } }

        private double rangeHigh;
        /// <summary>
        /// 温度上限[Cel]
        /// </summary>
        public double RangeHigh { get { return rangeHigh; } }

        private double emfRangeLow;
        /// <summary>
        /// 电动势下限[mV]
        /// </summary>
        public double EmfRangeLow { get { return emfRangeLow; } set { emfRangeLow = value; } }

        private double emfRangeHigh;
        /// <summary>
        /// 电动势上限[mV]
        /// </summary>
        public double EmfRangeHigh { get { return emfRangeHigh; } set { emfRangeHigh = value; } }

        private double[] polynomialCoefficient;
        /// <summary>
        /// 多项式系数 a0..an
        /// </summary>
        public double[] PolynomialCoefficient { get { return polynomialCoefficient; } }

        public PolynomSegment(double rangeLow, double rangeHigh, double[] coefficients)
        {
            this.rangeLow = rangeLow;
            this.rangeHigh = rangeHigh;
            // The array is stored by reference, so later changes to the caller's array change this
            // segment.
            polynomialCoefficient = coefficients;
        }
    }
}

/*
 * xUnit tests that fix the expected behaviour of a CVDEquation Pt100: conversions on both sides of
 * 0 °C, signed infinities outside the equation and NaN pass-through, the resistance range, linear
 * calibration correction, equality, and the two GetRoot forms.
 */
using System;
using System.Collections.Generic;
using SelreFen.Formulae.Temperature.RTDS;
using Xunit;

namespace SelreFen.Formulae.Tests
{
    public class RtdTests
    {
        private static CVDEquation Pt100(Dictionary<double, double> caliData = null)
        {
            return caliData == null
                ? new CVDEquation("1", "sn", "Pt100", 100.0, 3.9083e-3, -5.775e-7, -4.183e-12)
                : new CVDEquation("1", "sn", "Pt100", 100.0, 3.9083e-3, -5.775e-7, -4.183e-12, caliData);
        }

        [Fact]
        public void ResistanceToTemperatureOnBothSidesOfR0()
        {
            var pt = Pt100();
            Assert.Equal(100.0, pt.ConvertToTemperature(138.5055), 3);
            Assert.Equal(-100.0, pt.ConvertToTemperature(60.2558), 3);
            Assert.Equal(-200.0, pt.ConvertToTemperature(new[] { 18.5201 }), 3);
        }

        [Fact]
        public void ResistanceOutsideTheEquationGivesInfinityAndNaNPassesThrough()
        {
            var pt = Pt100();
            // 10 Ω lies below and 1000 Ω above what the equation reaches, and signed infinities
            // rather than NaN are expected.
            Assert.Equal(double.NegativeInfinity, pt.ConvertToTemperature(10.0));
            Assert.Equal(double.PositiveInfinity, pt.ConvertToTemperature(1000.0));
            Assert.True(double.IsNaN(pt.ConvertToTemperature(double.NaN)));
        }

        [Fact]
        public void TemperatureToResistanceAndRange()
        {
            var pt = Pt100();
            Assert.Equal(138.5055, pt.ConvertToElectrical(100.0), 4);
            Assert.Equal(60.2558, pt.ConvertToElectrical(new[] { -100.0 }), 4);
            // EMin is expected to be R at −200 °C, the 18.5201 Ω inverted above, and EMax to be R
            // at 850 °C to nine places.
            Assert.Equal(18.5201, pt.EMin, 4);
            Assert.Equal(pt.ConvertToElectrical(850.0), pt.EMax, 9);
        }

        [Fact]
        public void CalibrationCorrectsLinearlyBetweenPointsAndByTheNearestOutside()
        {
            // Corrections are 0.1 at 0 °C and 0.2 at 100 °C, given out of order: 50 °C is
            // corrected by the interpolated 0.15, −50 °C by the end value 0.1 and 200 °C by 0.2,
            // each subtracted.
            var pt = Pt100(new Dictionary<double, double> { { 100.0, 0.2 }, { 0.0, 0.1 } });
            double plain = pt.ConvertToTemperature(pt.ConvertToElectrical(50.0), out double afterCali);
            Assert.Equal(50.0, plain, 6);
            Assert.Equal(50.0 - 0.15, afterCali, 6);
            pt.ConvertToTemperature(out afterCali, pt.ConvertToElectrical(-50.0));
            Assert.Equal(-50.0 - 0.1, afterCali, 6);
            pt.ConvertToTemperature(pt.ConvertToElectrical(200.0), out afterCali);
            Assert.Equal(200.0 - 0.2, afterCali, 6);

            double uncorrected = Pt100().ConvertToTemperature(120.0, out afterCali);
            Assert.Equal(uncorrected, afterCali);
        }

        [Fact]
        public void SensorsAreEqualBySameNameR0AndConstants()
        {
            // Equality is expected to ignore id, serial number and the letter case of the name,
            // but to depend on R0 and on c.
            Assert.True(Pt100().Equals(new CVDEquation("2", "other", "PT100", 100.0, 3.9083e-3, -5.775e-7, -4.183e-12)));
            Assert.False(Pt100().Equals(new CVDEquation("1", "sn", "Pt100", 100.0, 3.9083e-3, -5.775e-7, -4.2e-12)));
            Assert.False(Pt100().Equals(new CVDEquation("1", "sn", "Pt100", 1000.0, 3.9083e-3, -5.775e-7, -4.183e-12)));
        }

        [Fact]
        public void GetRootByNewtonAndByBisection()
        {
            int k;
            Assert.Equal(Math.Sqrt(2.0), CVDEquation.GetRoot((x, r) => x * x - r, 2.0, x => 2.0 * x, 1.0, 50, 1e-12, out k), 10);
            // Starting Newton at 0, where the derivative 2x is zero, is expected to give NaN.
            Assert.True(double.IsNaN(CVDEquation.GetRoot((x, r) => x * x - r, 2.0, x => 2.0 * x, 0.0, 50, 1e-12, out k)));
            Assert.Equal(Math.Sqrt(2.0), CVDEquation.GetRoot(x => x * x - 2.0, 0.0, 2.0, 100, 1e-9, out k), 8);
            // x² + 1 never changes sign on [0, 2]; NaN is expected, with k at 0.
            Assert.True(double.IsNaN(CVDEquation.GetRoot(x => x * x + 1.0, 0.0, 2.0, 100, 1e-9, out k)));
            Assert.Equal(0, k);
        }
    }
}

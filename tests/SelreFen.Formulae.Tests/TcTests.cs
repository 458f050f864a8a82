/*
 * xUnit tests for the thermocouple side: reference-function values and inversion, S-type
 * corrections from three fixed points or from given coefficients, B-type fixed-point and
 * coefficient corrections, R-type coefficients, the polynomial thermocouples with and without
 * inverse polynomials, and the pivoting Gauss solver.
 */
using System;
using System.Collections.Generic;
using SelreFen.Formulae.MathMethod;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using Xunit;

namespace SelreFen.Formulae.Tests
{
    public class TcTests
    {
        private static void AssertRoundTrip(StandardTC tc, double celsius, double cjc, int digits)
        {
            // The difference is what the sensor shows at celsius against a cjc cold junction; for
            // 800 and 20 that is E(800) − E(20), which must invert to 800.
            double mv = tc.ConvertToElectrical(celsius) - tc.ConvertToElectrical(cjc);
            Assert.Equal(celsius, tc.ConvertToTemperature(mv, cjc), digits);
        }

        [Fact]
        public void ReferenceFunctionsGiveItsTablesAndInvert()
        {
            Assert.Equal(9.587, TC.S.ConvertToElectrical(1000.0), 3);
            Assert.Equal(10.506, TC.R.ConvertToElectrical(1000.0), 3);
            Assert.Equal(4.834, TC.B.ConvertToElectrical(1000.0), 3);
            Assert.Equal(1500.0, TC.R.ConvertToTemperature(TC.R.ConvertToElectrical(1500.0) - TC.R.ConvertToElectrical(25.0), 25.0), 6);
            // 1800 °C lies above the S top segment's end of 1768.1, so NaN is expected; 20 mV is
            // likewise expected to be outside B's EMF bounds.
            Assert.True(double.IsNaN(TC.S.ConvertToElectrical(1800.0)));
            Assert.True(double.IsNaN(TC.B.ConvertToTemperature(20.0)));
        }

        [Fact]
        public void STypeFittedFromThreeFixedPoints()
        {
            var points = new Dictionary<double, double>
            {
                { StandardTC.Zn_T_C, 3.4489 }, { StandardTC.Al_T_C, 5.8630 }, { StandardTC.Cu_T_C, 10.5791 }
            };
            var tc = new StandardTC_S("1", "sn", "S", TC.S, points, StandardTCType.A_B_C);
            foreach (var p in points)
                Assert.Equal(p.Value, tc.ConvertToElectrical(p.Key), 9);
            AssertRoundTrip(tc, 800.0, 20.0, 6);
            // Below the lowest point the offset shrinks linearly to none at 0 °C.
            double half = StandardTC.Zn_T_C / 2.0;
            // At half the zinc point the expected offset is half of 3.4489 − E_S(419.527).
            Assert.Equal(TC.S.ConvertToElectrical(half) + (3.4489 - TC.S.ConvertToElectrical(StandardTC.Zn_T_C)) / 2.0, tc.ConvertToElectrical(half), 9);
        }

        [Fact]
        public void STypeFromGivenCoefficients()
        {
            // The three numbers act as a, b and c: at 1000 °C they add 0.001 + 0.002 − 0.001 =
            // 0.002 mV on top of the reference EMF.
            var tc = new StandardTC_S("1", "sn", "S", TC.S, 0.001, 2e-6, -1e-9);
            Assert.Equal(3, tc.SensorParameter.Count);
            Assert.Equal(TC.S.ConvertToElectrical(1000.0) + 0.001 + 2e-3 - 1e-3, tc.ConvertToElectrical(1000.0), 9);
            AssertRoundTrip(tc, 1200.0, 0.0, 6);
        }

        [Fact]
        public void BTypeByFixedPointCorrection()
        {
            var points = new Dictionary<double, double> { { 1000.0, 4.840 }, { 1200.0, 6.794 } };
            var tc = new StandardTC_B("1", "sn", "B", TC.B, points);
            Assert.Equal(4.840, tc.ConvertToElectrical(1000.0), 9);
            // From 30 to 70 °C above a point the offset ramps to the next point's.
            double gea0 = 4.840 - TC.B.ConvertToElectrical(1000.0), gea1 = 6.794 - TC.B.ConvertToElectrical(1200.0);
            // 1050 °C is 50 °C above the 1000 °C point, the middle of the ramp, so the mean of
            // gea0 and gea1 is expected.
            Assert.Equal(TC.B.ConvertToElectrical(1050.0) + (gea0 + gea1) / 2.0, tc.ConvertToElectrical(1050.0), 9);
            AssertRoundTrip(tc, 1100.0, 20.0, 5);
        }

        [Fact]
        public void BAndRTypesByCoefficientCorrection()
        {
            // B's {0.001, 1e-5} adds 0.001 + 1e-5·1000 = 0.011 mV at 1000 °C; R's {−0.002, 2e-6}
            // adds −0.002 + 0.002 = 0, so R matches its reference there.
            var b = new StandardTC_B("1", "sn", "B", TC.B, new[] { 0.001, 1e-5 });
            var r = new StandardTC_R("2", "sn", "R", TC.R, new[] { -0.002, 2e-6 });
            Assert.Equal(TC.B.ConvertToElectrical(1000.0) + 0.011, b.ConvertToElectrical(1000.0), 9);
            Assert.Equal(TC.R.ConvertToElectrical(1000.0), r.ConvertToElectrical(1000.0), 9);
            AssertRoundTrip(b, 1300.0, 20.0, 6);
            AssertRoundTrip(r, 500.0, 20.0, 6);
        }

        [Fact]
        public void PolynomialThermocouplesByInverseOrSolved()
        {
            var s = StandardTC_Polynom.TCPolynom_S;
            Assert.Equal(9.587, s.ConvertToElectrical(1000.0), 3);
            Assert.Equal(1000.0, s.ConvertToTemperature(9.5871, 0.0), 1);
            Assert.Equal(10.506, StandardTC_Polynom.TCPolynom_R.ConvertToElectrical(1000.0), 3);
            var b = StandardTC_Polynom.TCPolynom_B;
            Assert.Equal(4.834, b.ConvertToElectrical(1000.0), 3);
            // Below the inverse segments the reference thermocouple answers.
            Assert.Equal(100.0, b.ConvertToTemperature(b.ConvertToElectrical(100.0), 0.0), 6);
            // finally restores the flag even when the assertion fails, so later uses of
            // TCPolynom_S keep the inverse polynomials.
            try
            {
                s.IsInversePolynomialEnabled = false;
                AssertRoundTrip(s, 1000.0, 20.0, 6);
            }
            finally
            {
                s.IsInversePolynomialEnabled = true;
            }
        }

        [Fact]
        public void GaussEliminationPivotsAndRefusesSingular()
        {
            // Row 0 starts with 0, so column 0 must take the row with the largest entry, 2; the
            // solution is x = (1, 2, 3), e.g. 0 + 4 + 3 = 7 for row 0.
            var a = new[,] { { 0.0, 2.0, 1.0 }, { 1.0, 1.0, 1.0 }, { 2.0, 1.0, 3.0 } };
            var b = new[,] { { 7.0 }, { 6.0 }, { 13.0 } };
            Assert.True(Matrix.GaussEliminationMethod(a, b, 3, 3, out double[] x));
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, x, (p, q) => Math.Abs(p - q) < 1e-12);
            // Row 1 is twice row 0; elimination leaves a zero pivot in column 2, so false and a
            // null x are expected.
            var singular = new[,] { { 1.0, 2.0, 3.0 }, { 2.0, 4.0, 6.0 }, { 1.0, 0.0, 1.0 } };
            Assert.False(Matrix.GaussEliminationMethod(singular, b, 3, 3, out x));
            Assert.Null(x);
        }
    }
}

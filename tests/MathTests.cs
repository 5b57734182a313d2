using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dalvevio.Math;
using Xunit;

namespace FenveRia.Tests
{
    public class MathTests
    {
        private static List<Point> Points(params double[] xy)
        {
            return Enumerable.Range(0, xy.Length / 2).Select(i => new Point(xy[2 * i], xy[2 * i + 1])).ToList();
        }

        // Least squares over these points: linear y = 0.9 + 0.9x (SSres 0.70), quadratic
        // y = 1.15 + 0.15x + 0.25x^2 (SSres 0.45); SStot is 4.75 for both.
        private static readonly List<Point> scattered = Points(0, 1, 1, 2, 2, 2, 3, 4);

        // Compares coefficients, R squared, point errors etc. in one go, to 9 decimal places.
        private static void AssertValues(double[] expected, params double[] actual)
        {
            Assert.Equal(expected.Select(v => System.Math.Round(v, 9)), actual.Select(v => System.Math.Round(v, 9)));
        }

        [Fact]
        public void LinearRegressionFitsLineWithRSquaredAndPointErrors()
        {
            LinearRegressionCalculator line = new LinearRegressionCalculator();
            List<Point> curve = line.CalculateBestFitCoefficients(Points(10, 0.5, 20, 3, 30, 5.5, 40, 8));
            Assert.Equal(100, curve.Count);
            AssertValues(new[] { 0.25, -2, 1, 1 }, line.CoeffB, line.CoeffC, line.BestFitError, curve[12].Y);

            line.CalculateBestFitCoefficients(scattered);
            AssertValues(new[] { 0.9, 0.9, 1 - 0.70 / 4.75 }, line.CoeffB, line.CoeffC, line.BestFitError);
            AssertValues(new[] { 0.1 / 0.9, 0.2 / 1.8, -0.7 / 2.7, 0.4 / 3.6 }, line.GetBestFitPointErrors(scattered).ToArray());
        }

        [Fact]
        public void QuadraticRegressionFitsParabolaWithRSquared()
        {
            QuadraticRegressionCalculator parabola = new QuadraticRegressionCalculator();
            // y = 1 + 2x + 0.5x^2
            List<Point> curve = parabola.CalculateBestFitCoefficients(Points(1, 3.5, 2, 7, 3, 11.5, 4, 17, 5, 23.5));
            Assert.Equal(101, curve.Count);
            AssertValues(new[] { 0.5, 2, 1, 1, 71 }, parabola.CoeffA, parabola.CoeffB, parabola.CoeffC, parabola.BestFitError, curve[10].Y);
            Assert.Equal(new[] { 3.5, 11.5 }, parabola.GetBestFitPoints(Points(1, 0, 3, 0)).Select(p => System.Math.Round(p.Y, 9)));

            parabola.CalculateBestFitCoefficients(scattered);
            AssertValues(new[] { 0.25, 0.15, 1.15, 1 - 0.45 / 4.75 }, parabola.CoeffA, parabola.CoeffB, parabola.CoeffC, parabola.BestFitError);
        }

        private static LinearRegressionCalculator FitLine(CalibrationRuleSet rules, params double[] xy)
        {
            LinearRegressionCalculator line = new LinearRegressionCalculator();
            line.CalculateBestFitCoefficients(Points(xy), rules);
            return line;
        }

        private static void AssertLine(LinearRegressionCalculator line, double slope, double offset, CalibrationRuleError failure)
        {
            Assert.Equal(slope, line.CoeffB, 9);
            Assert.Equal(offset, line.CoeffC, 9);
            Assert.Equal(failure, line.CalibrationRuleFailure);
        }

        [Fact]
        public void AggregateRulesAdjustTheLinearFit()
        {
            // Two points 4 apart in x and 2 in y: too little spread, the slope 0.5 is cut to the
            // coarse sand limit and the offset goes through the mean of y - 0.2857x.
            AssertLine(FitLine(CalibrationRuleSet.NoRules, 2, 1, 6, 3), 0.5, 0, CalibrationRuleError.NONE);
            AssertLine(FitLine(CalibrationRuleSet.Sand_0_2, 2, 1, 6, 3), 0.2857, (1 - 0.5714 + 3 - 1.7142) / 2, CalibrationRuleError.TOO_LITTLE_SPREAD_COARSE_SAND_SLOPE);
            AssertLine(FitLine(CalibrationRuleSet.Sand_0_2, 0, 1, 10, 2), 0.1515, (1 + 2 - 1.515) / 2, CalibrationRuleError.TOO_LITTLE_SPREAD_FINE_SAND_SLOPE);
            // One point: the material's default slope through that point.
            AssertLine(FitLine(CalibrationRuleSet.Gravel_4_8, 10, 3), 0.25, 0.5, CalibrationRuleError.TOO_LITTLE_SPREAD_AVERAGE_SLOPE_USED);
            // Slope 3 is clamped to 2, the offset stays.
            AssertLine(FitLine(CalibrationRuleSet.Stone_8_16, 0, 0, 10, 30), 2, 0, CalibrationRuleError.GRADIENT_OUT_OF_BOUNDS);
            // Dead zone 0 < 5: the line through the mean (15, 7.5) is moved to cross zero at x = 5.
            AssertLine(FitLine(CalibrationRuleSet.Sand_0_4, 10, 5, 20, 10), 0.75, -3.75, CalibrationRuleError.INTERCEPT_OUT_OF_BOUNDS);
            // Enough spread and sound coefficients: the least squares line stays.
            AssertLine(FitLine(CalibrationRuleSet.Sand_0_4, 10, 0.5, 20, 3, 30, 5.5, 40, 8), 0.25, -2, CalibrationRuleError.NONE);
            // A later fit on the same calculator reports its own result, not the earlier failure.
            LinearRegressionCalculator reused = FitLine(CalibrationRuleSet.Stone_8_16, 0, 0, 10, 30);
            reused.CalculateBestFitCoefficients(Points(2, 1, 6, 3));
            AssertLine(reused, 0.5, 0, CalibrationRuleError.NONE);
        }

        private static double Brix(double a, double b, double c, double d, double x)
        {
            return a - b * System.Math.Exp(c * x) / 100000 + d * x * x / 1000;
        }

        [Fact]
        public void BrixRegressionFindsCurveCoefficients()
        {
            // Points on the curve with A 100 and D -2 (start values 101 and -2.5).
            List<Point> data = Enumerable.Range(0, 6).Select(i => new Point(10 * i, Brix(100, 0.15, 0.17, -2, 10 * i))).ToList();
            BRIXRegressionCalculator brix = new BRIXRegressionCalculator();
            List<Point> curve = brix.CalculateBestFitCoefficients(data);

            Assert.Equal(100, brix.CoeffA, 0.01);
            Assert.Equal(-2, brix.CoeffD, 0.01);
            Assert.True(brix.BestFitError < 0.01);
            foreach (Point p in brix.GetBestFitPoints(data))
                Assert.Equal(Brix(100, 0.15, 0.17, -2, p.X), p.Y, 0.01);
            Assert.Equal(brix.GetBestFitPoints(data)[3].Y, curve[30].Y, 9);
            // The reported error is that of the stored coefficients.
            double summed = brix.GetBestFitPoints(data).Zip(data, (fit, p) => (fit.Y - p.Y) * (fit.Y - p.Y)).Sum();
            Assert.Equal(brix.BestFitError, System.Math.Sqrt(summed) / data.Count, 12);

            // Fewer than three points leave the coefficients as they were.
            BRIXRegressionCalculator unchanged = new BRIXRegressionCalculator();
            unchanged.CalculateBestFitCoefficients(data.Take(2).ToList());
            Assert.Equal(new[] { 101, 0.15, 0.17, -2.5 }, new[] { unchanged.CoeffA, unchanged.CoeffB, unchanged.CoeffC, unchanged.CoeffD });
        }

        [Fact]
        public void SeedPointKeepsItsUnscaledValueAcrossCoefficients()
        {
            // e^(x ln2 / 10) = 2^(x/10): the current curve 100 - 2^(x/10) is 68 at x = 50.
            CalibrationCoefficients current = new CalibrationCoefficients { ACoeff = 100, BCoeff = 100000, CCoeff = System.Math.Log(2) / 10, DCoeff = 0 };
            CalibrationCoefficients updated = new CalibrationCoefficients { ACoeff = 100, BCoeff = 100000, CCoeff = System.Math.Log(2) / 10, DCoeff = -1 };
            Assert.Equal(68, SeedPointCalculator.UnscaledToBrix(50, current), 9);
            Assert.Equal(101 - 0.15 * System.Math.Exp(3.4) / 100000 - 1, SeedPointCalculator.UnscaledToBrix(20, new CalibrationCoefficients { ACoeff = 101, BCoeff = 0.15, CCoeff = 0.17, DCoeff = -2.5 }), 9);

            // New curve at x = 50: 100 - 32 - 2.5.
            Assert.Equal(65.5, SeedPointCalculator.CalculateSeedPoint(68, current, updated), 0.001);
            // No unscaled value reaches the seed point: the new curve at 0.
            Assert.Equal(99, SeedPointCalculator.CalculateSeedPoint(1000, current, updated), 9);
        }

        [Fact]
        public void MoistureFormulas()
        {
            Assert.Equal(10, MoistureCalculator.calculateDryWeightMoisture(100, 110), 9);
            Assert.Equal(100.0 / 11, MoistureCalculator.calculateWetWeightMoisture(100, 110), 9);
            // A bowl of 20 is taken off both weights.
            Assert.Equal(10, MoistureCalculator.calculateDryWeightMoisture(120, 130, 20), 9);
            Assert.Equal(100.0 / 11, MoistureCalculator.calculateWetWeightMoisture(120, 130, 20), 9);
            Assert.Equal(100, MoistureCalculator.calculateMaterialDryWeight(110, 10), 9);
            Assert.Equal(10, MoistureCalculator.calculateWaterContent(110, 10), 9);
            Assert.Equal(110, MoistureCalculator.calculateBatchWeight(100, 10), 9);
        }
    }
}

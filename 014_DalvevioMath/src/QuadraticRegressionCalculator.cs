using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dalvevio.Math
{
        /// <summary>
        /// Calculates regression using the Quadratic method 
        /// </summary>
        public class QuadraticRegressionCalculator : RegressionCalculator
        {
                /// <summary>
                /// Initialize an instance of the <see cref="QuadraticRegressionCalculator"/> class.
                /// </summary>
                /// <param name="coeffA">The coeff a.</param>
                /// <param name="coeffB">The coeff b.</param>
                /// <param name="coeffC">The coeff c.</param>
                /// <param name="coeffD">The coeff d.</param>
                public QuadraticRegressionCalculator(
                               double coeffA = 0,
                               double coeffB = 0.2586,
                               double coeffC = -4,
                               double coeffD = 0) :
                        base(coeffA, coeffB, coeffC, coeffD)
                {

                }

                /// <summary>
                /// Calculates the best fit coefficients based on the <see cref="dataPointsToFit"/> using Quadratic regression.
                /// </summary>
                /// <param name="dataPointsToFit">The data points to fit.</param>
                /// <param name="RuleSet">The calibration rule set. This is not applicable for Quadratic regression analysis.</param>
                /// <returns></returns>
                public override List<Point> CalculateBestFitCoefficients(List<Point> dataPointsToFit, CalibrationRuleSet RuleSet = CalibrationRuleSet.NoRules)
                {
                        // The fit gives y = C + B*x + A*x*x, so A is the squared term here, unlike
                        // the linear calculator.
                        this.CoeffB = 0;
                        this.CoeffC = 0;
                        this.CoeffA = 0;

                        double w = 0, x = 0, y = 0, z = 0, sum_x = 0, sum_x2y = 0, sum_xy = 0, sum_y = 0;

                        // Sums of x^4, x^3, x^2, x and the count form the normal equations, solved
                        // by eliminating with ratios of these sums.
                        w = dataPointsToFit.Sum(summing => System.Math.Pow(summing.X, 4));

                        x = dataPointsToFit.Sum(summing => System.Math.Pow(summing.X, 3));

                        z = dataPointsToFit.Sum(summing => System.Math.Pow(summing.X, 2));

                        sum_x = dataPointsToFit.Sum(summing => summing.X);

                        y = dataPointsToFit.Count();

                        sum_x2y = dataPointsToFit.Sum(summing => System.Math.Pow(summing.X, 2) * summing.Y);

                        sum_xy = dataPointsToFit.Sum(summing => summing.X * summing.Y);

                        sum_y = dataPointsToFit.Sum(summing => summing.Y);

                        // These ratios divide by the sums of x^2, x^3 and x^4, so data with all x
                        // zero, or x values whose cubes sum to zero, give NaN or infinity.
                        this.CoeffC = (((sum_y / z) - (sum_x2y / w)) / ((sum_x / z) - (x / w)))
                                        - (((sum_xy / x) - (sum_x2y / w)) / ((z / x) - (x / w)));

                        this.CoeffC /= (((z / w) - (sum_x / x)) / ((z / x) - (x / w))) - (((z / w) - (y / z)) / ((sum_x / z) - (x / w)));

                        this.CoeffB = ((sum_y / z) - ((y / z) * this.CoeffC) - (sum_x2y / w) + ((z / w) * this.CoeffC)) / ((sum_x / z) - (x / w));

                        this.CoeffA = (sum_x2y / w) - ((x / w) * CoeffB) - ((z / w) * this.CoeffC);


                        // Only NaN resets the coefficients; an infinite result is kept.
                        if (double.IsNaN(this.CoeffA) || double.IsNaN(this.CoeffB) || double.IsNaN(this.CoeffC))
                        {
                                this.CoeffA = 0;
                                this.CoeffB = 0;
                                this.CoeffC = 0;
                        }

                        List<Point> points = new List<Point>();
                        points = GetBestFitPoints();

                        // The error is skipped for an empty list because Average would throw on
                        // it.
                        if (dataPointsToFit.Count > 0)
                        {
                                BestFitError = GetBestFitTotalError(dataPointsToFit);
                        }
                        return points;
                }

                /// <summary>
                /// Crates a list of points based on the Quadratic Algorithm using the <see cref="RegressionCalculator.CoeffA"/>, <see cref="RegressionCalculator.CoeffB"/> and <see cref="RegressionCalculator.CoeffC"/> parameters.
                /// </summary>
                /// <returns></returns>
                public override List<Point> GetBestFitPoints()
                {
                        List<Point> points = new List<Point>();
                        // Samples x = 0 to 100, one more point than the other calculators.
                        for (int i = 0; i < 101; i++)
                        {
                                points.Add(new Point(i, this.CoeffC + ((this.CoeffB) * i) + (this.CoeffA * System.Math.Pow(i, 2))));
                        }
                        return points;
                }

                /// <summary>
                /// Crates a list of points based on the Quadratic Algorithm using the <see cref="RegressionCalculator.CoeffA"/>, <see cref="RegressionCalculator.CoeffB"/> and <see cref="RegressionCalculator.CoeffC"/> parameters.
                /// </summary>
                /// <param name="points">The points.</param>
                /// <returns></returns>
                public override List<Point> GetBestFitPoints(List<Point> points)
                {
                        List<Point> bestFitPoints = new List<Point>();

                        // The output uses each input point's x value.
                        for (int i = 0; i < points.Count; i++)
                        {
                                double px = points[i].X;
                                bestFitPoints.Add(new Point(px, this.CoeffC + ((this.CoeffB) * px) + (this.CoeffA * System.Math.Pow(px, 2))));
                        }

                        return bestFitPoints;
                }

                /// <summary>
                /// Gets the best fit total error and sets it to the <see cref="RegressionCalculator.BestFitError"/> property.
                /// </summary>
                /// <param name="dataPoints">The data points.</param>
                /// <returns></returns>
                public override double GetBestFitTotalError(List<Point> dataPoints)
                {
                        double Rsquared_UpperSum = 0;
                        double Rsquared_LowerSum = 0;

                        //calculate the average y of the loaded data

                        double averageValue = dataPoints.Average(r => r.Y);

                        foreach (Point p in dataPoints)
                        {
                                double y = this.CoeffC + (this.CoeffB * p.X) + (this.CoeffA * p.X * p.X);

                                //add the current error to running total of errors
                                Rsquared_UpperSum += (p.Y - y) * (p.Y - y);
                                Rsquared_LowerSum += (p.Y - averageValue) * (p.Y - averageValue);
                        }

                        try
                        {
                                // Double division does not throw, so the catch is not what handles
                                // zero variance; the NaN check below handles 0/0 only.
                                BestFitError = 1 - (Rsquared_UpperSum / Rsquared_LowerSum);
                        }
                        catch
                        {
                                BestFitError = 0;
                        }

                        if (double.IsNaN(BestFitError))
                                BestFitError = 0;

                        return BestFitError;
                }

        }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dalvevio.Math
{
        /// <summary>
        /// Calculates regression using the Linear method 
        /// </summary>

        public class LinearRegressionCalculator : RegressionCalculator
        {
                /// <summary>
                /// Initialize an instance of the <see cref="LinearRegressionCalculator"/> class.
                /// </summary>
                /// <param name="coeffA"></param>
                /// <param name="coeffB"></param>
                /// <param name="coeffC"></param>
                /// <param name="coeffD"></param>
                public LinearRegressionCalculator(
                               double coeffA = 0,
                               double coeffB = 0.2586,
                               double coeffC = -4,
                               double coeffD = 0) :
                        base(coeffA, coeffB, coeffC, coeffD)
                {
                        // A new calculator reports no rule failure until a fit with a rule set has
                        // run.
                        this.CalibrationRuleFailure = CalibrationRuleError.NONE;
                }

                /// <summary>
                /// Gets or sets the result of applying aggregate rules. Values refer to rule failures.
                /// </summary>
                /// <value>
                /// The aggregate rule failure.
                /// </value>
                public CalibrationRuleError CalibrationRuleFailure { get; set; }

                /// <summary>
                /// Applies the aggregate rules to the data and given parameters.
                /// </summary>
                /// <param name="Slope">The slope.</param>
                /// <param name="Offset">The offset.</param>
                /// <param name="dataPoints">The data points.</param>
                /// <param name="defaultSlope">The default slope.</param>
                /// <returns></returns>
                private bool ApplyAggregateRules(double Slope,
                                                                       double Offset,
                                                                       List<Point> dataPoints,
                                                                       double defaultSlope)
                {
                        // These ranges and means are taken before the count check, so an empty
                        // list throws InvalidOperationException here; the count of zero branch is
                        // never reached with an empty list.
                        double yRange = dataPoints.Max(point => point.Y) - dataPoints.Min(point => point.Y);
                        double xRange = dataPoints.Max(point => point.X) - dataPoints.Min(point => point.X);

                        double yMean = dataPoints.Average(p => p.Y);
                        double xMean = dataPoints.Average(p => p.X);

                        bool retVal = true;

                        // check for number of data points <1
                        if (dataPoints.Count < 1)
                        {
                                CalibrationRuleFailure = CalibrationRuleError.NOT_ENOUGH_DATAPOINTS;
                                this.CoeffA = 0;
                                CoeffB = 0;
                                CoeffC = 0;
                        }
                        // a single data point or too little spread on X and Y: use the default slope
                        // and take the offset from the first data point

                        else if ((dataPoints.Count == 1) ||
                                (yRange < 1) ||
                                (xRange < 2)
                           )
                        {
                                CalibrationRuleFailure = CalibrationRuleError.TOO_LITTLE_SPREAD_AVERAGE_SLOPE_USED;
                                // This branch returns false, but the caller ignores the return
                                // value; only CalibrationRuleFailure and the coefficients carry
                                // the outcome.
                                this.CoeffB = defaultSlope;
                                CoeffC = dataPoints[0].Y - (this.CoeffB * dataPoints[0].X);
                                retVal = false;
                        }
                        // all other cases, check if the data range spans at least 3 in y, and 6 in x
                        // otherwise limit the slope and recalculate the offset
                        else if ((yRange < 3) || (xRange < 6))
                        {
                                // limit the slope of aggregates
                                if (Slope > 0.2857)
                                {
                                        this.CoeffB = 0.2857;
                                        CalibrationRuleFailure = CalibrationRuleError.TOO_LITTLE_SPREAD_COARSE_SAND_SLOPE;
                                }
                                else if (Slope < 0.151500)
                                {
                                        this.CoeffB = 0.151500;
                                        CalibrationRuleFailure = CalibrationRuleError.TOO_LITTLE_SPREAD_FINE_SAND_SLOPE;
                                }

                                // Offset of aggregates
                                // find the offset with new slope that gives the average error for the available points
                                CoeffC = 0;
                                // The offset becomes the mean of y - slope*x, so the line passes
                                // through the data mean; for example points (2,1) and (6,2) with
                                // slope 0.2857 give ((1 - 0.571) + (2 - 1.714)) / 2 = 0.357.
                                foreach (Point p in dataPoints)
                                        CoeffC += p.Y - (this.CoeffB * p.X);
                                this.CoeffC /= dataPoints.Count;

                        }
                        else if ((Slope > 2) || (Slope < 0.06))
                        {
                                // slope of error! just fix to closest allowable limit
                                if (Slope < 0.06)
                                        this.CoeffB = 0.060;
                                // A clamped slope keeps the fitted offset, which is not recomputed
                                // for the new slope.
                                if (Slope > 2)
                                        this.CoeffB = 2;

                                // stop unwanted calibration corruption
                                CalibrationRuleFailure = CalibrationRuleError.GRADIENT_OUT_OF_BOUNDS;
                                retVal = false;
                        }
                        else if ((-(this.CoeffC / this.CoeffB) < 5) || (-(this.CoeffC / this.CoeffB) > 50))
                        {
                                // fixed the offset
                                // -(offset / slope) gives the approximate dead zone
                                // recalculate offset!

                                // the dead zone limits
                                double deadzoneLimit = (-(this.CoeffC / this.CoeffB) < 5) ? (1 - (xMean / 5)) : (1 - (xMean / 50));

                                // The offset is chosen so that the line through the data means
                                // crosses zero at x = 5 or x = 50; for example xMean 20 and yMean
                                // 3 with limit 5 give deadzoneLimit -3, offset -1, slope (3 + 1) /
                                // 20 = 0.2.
                                this.CoeffC = (deadzoneLimit != 0) ? (yMean / deadzoneLimit) : 0;
                                // xMean is at least 2 here, because the x spread has already
                                // passed the checks above, so this division is by a positive
                                // number when all x are non-negative.
                                this.CoeffB = (yMean - this.CoeffC) / xMean;

                                CalibrationRuleFailure = CalibrationRuleError.INTERCEPT_OUT_OF_BOUNDS;
                                retVal = false;
                        }

                        // Reaching here with no branch taken leaves the least squares fit and
                        // CalibrationRuleFailure unchanged from its previous value.
                        return retVal;
                }

                /// <summary>
                /// Calculates the best fit coefficients based on the <see cref="dataPointsToFit"/> using Linear deduction
                /// and a <see cref="CalibrationRuleSet"/>.
                /// </summary>
                /// <param name="dataPointsToFit">The data points to fit.</param>
                /// <param name="RuleSet">The rule set.</param>
                /// <returns></returns>
                public override List<Point> CalculateBestFitCoefficients(List<Point> dataPointsToFit, CalibrationRuleSet RuleSet = CalibrationRuleSet.NoRules)
                {
                        CalibrationRuleFailure = CalibrationRuleError.NONE;

                        // Least squares line: slope = (n*Sxy - Sx*Sy) / (n*Sxx - Sx^2), offset =
                        // (Sy*Sxx - Sx*Sxy) / same divisor.
                        try
                        {

                                double sum_xy = 0,
                                            sum_x_sqaured = 0,
                                            sum_x = 0,
                                            sum_y = 0,
                                            divisor = 0;
                                int n = dataPointsToFit.Count();

                                sum_xy = dataPointsToFit.Sum(r => r.X * r.Y);

                                sum_x_sqaured = dataPointsToFit.Sum(r => System.Math.Pow(r.X, 2));

                                sum_x = dataPointsToFit.Sum(r => r.X);

                                sum_y = dataPointsToFit.Sum(r => r.Y);

                                // The divisor is zero when there are no points or all x are equal,
                                // and then the fit falls back to slope and offset 0.
                                divisor = (n * sum_x_sqaured) - (sum_x * sum_x);
                                //Slope                          
                                if (divisor != 0)
                                {
                                        this.CoeffB = ((dataPointsToFit.Count) * sum_xy - (sum_x * sum_y)) / divisor;
                                        //limit the precision
                                        this.CoeffB = (System.Math.Floor((1000 * this.CoeffB) + 0.5) / 1000);


                                        //Offset                      
                                        this.CoeffC = ((sum_y * sum_x_sqaured) - (sum_x * sum_xy)) / divisor;
                                        //limit the precision
                                        this.CoeffC = (System.Math.Floor((1000 * this.CoeffC) + 0.5) / 1000);

                                }
                                else
                                {
                                        this.CoeffB = 0;
                                        this.CoeffC = 0;
                                }
                        }
                        catch
                        {
                                // -99 marks a failed fit in both coefficients.
                                CoeffB = -99;
                                CoeffC = -99;
                        }

                        // Rules run only for a non-empty list, because ApplyAggregateRules cannot
                        // handle an empty one.
                        if (dataPointsToFit.Count() > 0)
                        {
                                switch (RuleSet)
                                {
                                        case CalibrationRuleSet.Sand_0_2:
                                                // The last argument is the default slope for each
                                                // material, rising from 0.15 for the finest sand to
                                                // 0.35 for the coarsest stone.
                                                ApplyAggregateRules(CoeffB, CoeffC, dataPointsToFit, 0.15);
                                                break;
                                        case CalibrationRuleSet.Sand_0_4:
                                                ApplyAggregateRules(CoeffB, CoeffC, dataPointsToFit, 0.18);
                                                break;
                                        case CalibrationRuleSet.Gravel_4_8:
                                                ApplyAggregateRules(CoeffB, CoeffC, dataPointsToFit, 0.25);
                                                break;
                                        case CalibrationRuleSet.Stone_8_16:
                                                ApplyAggregateRules(CoeffB, CoeffC, dataPointsToFit, 0.30);
                                                break;
                                        case CalibrationRuleSet.Stone_16_22:
                                                ApplyAggregateRules(CoeffB, CoeffC, dataPointsToFit, 0.35);
                                                break;
                                        default: break;
                                }
                        }

                        List<Point> points = new List<Point>();
                        // The curve is drawn after the rules, so it shows the adjusted
                        // coefficients rather than the raw least squares fit.
                        points = GetBestFitPoints();

                        // The reported error is R squared of the final line against the input
                        // points, so a rule adjustment usually lowers it.
                        BestFitError = GetBestFitTotalError(dataPointsToFit);
                        return points;
                }

                /// <summary>
                /// Crates a list of points based on the Linear Algorithm using the <see cref="RegressionCalculator.CoeffB"/>, <see cref="RegressionCalculator.CoeffC"/> and <see cref="RegressionCalculator.CoeffD"/> parameters.
                /// </summary>
                /// <returns></returns>
                public override List<Point> GetBestFitPoints()
                {
                        List<Point> points = new List<Point>();
                        // Samples the line at x = 0 to 99 in steps of 1.
                        for (int i = 0; i < 100; i++)
                        {
                                // CoeffD is subtracted here but is ignored by the error
                                // calculations, which use only B and C.
                                points.Add(new Point(i, (((i) * this.CoeffB) + this.CoeffC) - this.CoeffD));
                        }
                        return points;
                }

                /// <summary>
                /// Crates a list of points based on the Linear Algorithm using the <see cref="RegressionCalculator.CoeffB"/>, <see cref="RegressionCalculator.CoeffC"/> and <see cref="RegressionCalculator.CoeffD"/> parameters.
                /// </summary>
                /// <param name="points">The points.</param>
                /// <returns></returns>
                public override List<Point> GetBestFitPoints(List<Point> points)
                {
                        List<Point> bestFitPoints = new List<Point>();

                        for (int i = 0; i < points.Count; i++)
                        {
                                double y = ((points[i].X * this.CoeffB) + this.CoeffC) - this.CoeffD;
                                bestFitPoints.Add(new Point(points[i].X, y));
                        }

                        return bestFitPoints;
                }

                /// <summary>
                /// Gets the best fit point errors given as list of doubles.
                /// </summary>
                /// <param name="data">The data.</param>
                /// <returns></returns>
                public List<double> GetBestFitPointErrors(List<Point> data)
                {
                        int index = 0;

                        List<double> errorDataPoints = new List<double>();
                        foreach (Point p in data)
                        {
                                double y = CoeffC + (CoeffB * data[index].X);    

                                // Relative error against the line; a point where the line value is
                                // zero yields infinity or NaN.
                                errorDataPoints.Add(((data[index].Y - y) / y));
                                index++;
                        }
                        return errorDataPoints;
                }

                /// <summary>
                /// Gets the best fit total error and sets it to the <see cref="RegressionCalculator.BestFitError"/> property.
                /// </summary>
                /// <param name="errorDataPoints">The error data points.</param>
                /// <returns></returns>
                public override double GetBestFitTotalError(List<Point> errorDataPoints)
                {
                        // R squared = 1 - SSres / SStot; for example residual sum 2 and total sum
                        // 10 give 0.8.
                        double Rsquared_UpperSum = 0;
                        double Rsquared_LowerSum = 0;
                        int index = 0;


                        double averageValue;
                        if (errorDataPoints.Count > 0)
                                averageValue = errorDataPoints.Average(r => r.Y);
                        else
                                averageValue = 0;

                        foreach (Point p in errorDataPoints)
                        {
                                double yVal = CoeffC + (CoeffB * errorDataPoints[index].X);

                                Rsquared_UpperSum += (errorDataPoints[index].Y - yVal) * (errorDataPoints[index].Y - yVal);
                                Rsquared_LowerSum += System.Math.Pow(errorDataPoints[index].Y - averageValue, 2);
                                index++;
                        }

                        try
                        {
                                if (errorDataPoints.Count == 0)
                                {
                                        BestFitError = 0;
                                }
                                else
                                {
                                         // When all y are equal SStot is zero and the double
                                         // division gives infinity or NaN rather than an
                                         // exception, so the catch does not cover that case.
                                         BestFitError = 1.0000 - (Rsquared_UpperSum / Rsquared_LowerSum);
                                }

                        }
                        catch
                        {
                                BestFitError = 0;
                        }

                        return BestFitError;
                }
        }
}

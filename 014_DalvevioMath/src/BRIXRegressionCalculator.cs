/*
 * Fits and evaluates the curve y = A − B·e^(C·x)/100000 + D·x²/1000 over a list of points, keeping
 * the four coefficients in the base class properties CoeffA to CoeffD.
 * CalculateBestFitCoefficients searches the coefficients one at a time within fixed bounds, stores
 * the best set and a scaled root error, then returns the curve sampled by GetBestFitPoints. The
 * other methods only read the stored coefficients, so they reflect whatever the last fit or the
 * constructor left there. GetBestFitTotalError overwrites BestFitError with an R-squared value, so
 * the fit and that method leave different kinds of figure in the same property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dalvevio.Math
{
        /// <summary>
        /// Calculates regression using the BRIX method
        /// </summary>
        public class BRIXRegressionCalculator : RegressionCalculator
        {
                /// <summary>
                /// Size of every coefficient array in the search; the index bounds check and the
                /// reset to index 3 at the end of a sweep assume exactly four.
                /// </summary>
                private const int NumCoeffs = 4;

                /// <summary>
                /// Initialize an instance of the <see cref="BRIXRegressionCalculator"/> class.
                /// </summary>
                /// <param name="coeffA"></param>
                /// <param name="coeffB"></param>
                /// <param name="coeffC"></param>
                /// <param name="coeffD"></param>
                public BRIXRegressionCalculator(
                               double coeffA = 101,
                               double coeffB = 0.15,
                               double coeffC = 0.17,
                               double coeffD = -2.5) :
                        base(coeffA, coeffB, coeffC, coeffD)
                {
                        // Each unit of Loops is one end-to-end sweep over the coefficients, so 100
                        // means 100 sweeps, not 100 trial evaluations.
                        this.Loops = 100;
                }

                /// <summary>
                /// Gets or sets the loops.
                /// </summary>
                /// <value>
                /// The loops.
                /// </value>
                public int Loops { get; set; }

                /// <summary>
                /// Calculates the best fit coefficients based on the <see cref="dataPointsToFit"/> using BRIX regression.
                /// </summary>
                /// <param name="dataPointsToFit">The data points to fit.</param>
                /// <param name="RuleSet">The calibration error set. This is not applicable to BRIX calculations.</param>
                /// <returns></returns>
                public override List<Point> CalculateBestFitCoefficients(List<Point> dataPointsToFit, CalibrationRuleSet RuleSet = CalibrationRuleSet.NoRules)
                {
                        int indexStep;
                        int count;
                        int index;
                        int direction;
                        double bestSummedError;
                        double previousSummedError;
                        double summedError;
                        double y;
                        // coeffs holds the trial values, bestCoeffs the value each coefficient is
                        // reset to after a failed step, and bestCoeffOut the set with the lowest
                        // error found so far, which becomes the result.
                        double[] bestCoeffs = new double[NumCoeffs];
                        double[] coeffs = new double[NumCoeffs];
                        double[] bestCoeffOut = new double[NumCoeffs];
                        double[] maxCoeffs = new double[NumCoeffs];
                        double[] minCoeffs = new double[NumCoeffs];
                        double[] stepScale = new double[NumCoeffs];

                        // With two or fewer points no search runs, and the stored coefficients and
                        // BestFitError are left as they were; the curve from them is still
                        // returned.
                        if (dataPointsToFit.Count() > 2)
                        {
                                //  initialise coeffs
                                coeffs[0] = 101;           // wet weight coeff
                                coeffs[1] = 0.15;          // m coeff
                                coeffs[2] = 0.17;          // k coeff
                                coeffs[3] = -2.5;          // z coeff

                                bestCoeffs[0] = 101;        // wet weight coeff
                                bestCoeffs[1] = 0.15;      // m coeff
                                bestCoeffs[2] = 0.17;      // k coeff
                                bestCoeffs[3] = -2.5;      // z coeff

                                // Every trial value is clamped into the min to max range of its
                                // own coefficient.
                                minCoeffs[0] = 97;      // lower limit for wet weight
                                minCoeffs[1] = 0.1;      // lower limit for slope
                                minCoeffs[2] = 0.1;        // lower limit for dead zone
                                minCoeffs[3] = -10;       // lower limit for quadratic curve

                                maxCoeffs[0] = 105;     // upper limit for wet weight
                                maxCoeffs[1] = 10;      // upper limit for slope
                                maxCoeffs[2] = 0.5;    // upper limit for dead zone
                                maxCoeffs[3] = 0;        // upper limit for quadratic curve

                                for (index = 0; index < NumCoeffs; index++)
                                {
                                        // All four steps come from the first coefficient's range:
                                        // (105 - 97) / 10000 = 0.0008.
                                        stepScale[index] = (maxCoeffs[0] - minCoeffs[0]) / 10000;
                                }

                                direction = 1;
                                count = 0;
                                index = 0;
                                indexStep = 1;
                                // Both sums start large so the first evaluation counts as an
                                // improvement; if no sum ever falls below 9999999, bestCoeffOut
                                // stays all zero.
                                bestSummedError = 9999999;
                                summedError = 9999999;

                                while (count < this.Loops)
                                {
                                        // Moves only the current coefficient by one step, then
                                        // clamps it.
                                        coeffs[index] += direction * stepScale[index];

                                        if (coeffs[index] < minCoeffs[index])
                                        {
                                                coeffs[index] = minCoeffs[index];
                                        }

                                        if (coeffs[index] > maxCoeffs[index])
                                        {
                                                coeffs[index] = maxCoeffs[index];
                                        }

                                        // compute total error
                                        previousSummedError = summedError;
                                        summedError = 0;
                                        foreach (Point p in dataPointsToFit)
                                        {
                                                // Same model as GetBestFitPoints and
                                                // GetBestFitTotalError; changing it here alone would
                                                // make the returned curve disagree with the fit.
                                                y = coeffs[0] - coeffs[1] * System.Math.Exp(coeffs[2] * p.X) / 100000
                                                    + coeffs[3] * p.X * p.X / 1000;
                                                summedError = summedError + System.Math.Pow(p.Y - y, 2);
                                        }

                                        // A step is kept when it beats the previous step's error;
                                        // it is recorded as the result only if it also beats the
                                        // best error so far.
                                        if (summedError < previousSummedError)
                                        {
                                                if (summedError < bestSummedError)
                                                {
                                                        // this combination is the smallest error so far
                                                        bestSummedError = summedError;
                                                        bestCoeffOut[0] = coeffs[0];
                                                        bestCoeffOut[1] = coeffs[1];
                                                        bestCoeffOut[2] = coeffs[2];
                                                        bestCoeffOut[3] = coeffs[3];
                                                }
                                        }
                                        else
                                        {
                                                // problem - de-accelerate
                                                direction = -direction;
                                                // Direction becomes positive again only after a
                                                // failure in each direction on this coefficient, so
                                                // that is when the search moves on to the next
                                                // coefficient.
                                                if (direction > 0)
                                                {
                                                        // negative directions end up here
                                                        bestCoeffs[index] = bestCoeffOut[index];
                                                        // Shrinks the step by 0.8 only while it is above
                                                        // range/10000. With the 0.0008 start, index 2 (floor
                                                        // 0.00004) can shrink, while indices 0, 1 and 3
                                                        // (floors 0.0008, 0.00099, 0.001) keep 0.0008.
                                                        if (stepScale[index] > (maxCoeffs[index] - minCoeffs[index]) / 10000)
                                                        {
                                                                stepScale[index] = stepScale[index] * 0.8;
                                                        }
                                                        index = index + indexStep;
                                                        // Sweeps run 0,1,2,3 then 3,2,1,0: stepping past
                                                        // either end counts one loop, reverses indexStep and
                                                        // restarts at the same end, so the end coefficient
                                                        // is searched twice in a row.
                                                        if (index >= NumCoeffs || index < 0)
                                                        {
                                                                count = count + 1;
                                                                indexStep = -indexStep;
                                                                if (index >= NumCoeffs)
                                                                {
                                                                        index = 3;
                                                                }
                                                                if (index < 0)
                                                                {
                                                                        index = 0;
                                                                }

                                                        }
                                                }
                                                // Resets the now-current coefficient to its stored
                                                // value before the next trial step; after a
                                                // direction change on the same index this undoes the
                                                // failed step.
                                                coeffs[index] = bestCoeffs[index];
                                        }
                                }
                                // The coefficients that gave bestSummedError are stored.
                                CoeffA = bestCoeffOut[0];
                                CoeffB = bestCoeffOut[1];
                                CoeffC = bestCoeffOut[2];
                                CoeffD = bestCoeffOut[3];
                                // Root of the best summed squared error divided by the point
                                // count, e.g. a sum of 4 over 4 points gives 0.5.
                                BestFitError = System.Math.Sqrt(bestSummedError) / Convert.ToDouble(dataPointsToFit.Count());
                        }
                        // Returns the curve sampled from the stored coefficients.
                        return GetBestFitPoints();
                }

                /// <summary>
                /// Gets the best fit points using the BRIX regression calculator to compute y-values for pre-calculated x-values.
                /// </summary>
                /// <returns></returns>
                public override List<Point> GetBestFitPoints()
                {
                        List<Point> points = new List<Point>();
                        // Samples integer x from 0 to 99, independent of the fitted data's x
                        // range.
                        for (int i = 0; i < 100; i++)
                        {
                                double yVal = CoeffA - (CoeffB * System.Math.Exp(CoeffC * i) / 100000) + CoeffD * i * i / 1000;
                                points.Add(new Point(i, yVal));
                        }
                        return points;
                }

                /// <summary>
                /// Gets the best fit points using the given points and the BRIX regression calculator to compute y-values for the corresponding x-values.
                /// </summary>
                /// <param name="points">The points.</param>
                /// <returns></returns>
                public override List<Point> GetBestFitPoints(List<Point> points)
                {
                        List<Point> outputPoints = new List<Point>();
                        for (int i = 0; i < points.Count(); i++)
                        {
                                // Evaluates the model at each input x and keeps that x; the input
                                // y values are ignored.
                                double yVal = CoeffA - (CoeffB * System.Math.Exp(CoeffC * points[i].X)) / 100000 + CoeffD * points[i].X * points[i].X / 1000;
                                outputPoints.Add(new Point(points[i].X, yVal));
                        }
                        return outputPoints;
                }

                /// <summary>
                /// Computes the total error between the given data and best fit coefficients.
                /// </summary>
                /// <param name="dataPointsToCheck">The data points to check.</param>
                /// <returns></returns>
                public override double GetBestFitTotalError(List<Point> dataPointsToCheck)
                {
                        // Computes R-squared: 1 minus the residual sum of squares over the total
                        // sum of squares about the mean y.
                        double Rsquared_UpperSum = 0;
                        double Rsquared_LowerSum = 0;
                        int index = 0;

                        double averageValue;
                        // Average throws on an empty list, so the mean defaults to 0 there.
                        if (dataPointsToCheck.Count > 0)
                                averageValue = dataPointsToCheck.Average(r => r.Y);
                        else
                                averageValue = 0;

                        foreach (Point p in dataPointsToCheck)
                        {
                                double yVal = CoeffA - (CoeffB * System.Math.Exp(CoeffC * dataPointsToCheck[index].X)) / 100000 + CoeffD * (dataPointsToCheck[index].X) * (dataPointsToCheck[index].X) / 1000;
                                Rsquared_UpperSum += ((dataPointsToCheck[index].Y - yVal) * (dataPointsToCheck[index].Y - yVal));
                                Rsquared_LowerSum += System.Math.Pow(dataPointsToCheck[index].Y - averageValue, 2);
                                index++;
                        }

                        try
                        {
                                // An empty list gives 0 rather than an undefined ratio.
                                if (dataPointsToCheck.Count == 0)
                                {
                                        this.BestFitError = 0;
                                }
                                else
                                {
                                        // When every y equals the mean the lower sum is 0; double
                                        // division then yields an infinity or NaN instead of an
                                        // exception.
                                        this.BestFitError = 1.0000 - (Rsquared_UpperSum / Rsquared_LowerSum);
                                }

                        }
                        catch
                        {
                                this.BestFitError = 0;
                        }

                        return this.BestFitError;
                }
        }
}

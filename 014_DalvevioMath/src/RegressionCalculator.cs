using System;
using System.Collections.Generic;
using System.Windows;

namespace Dalvevio.Math
{
        /// <summary>
        /// Abstract class providing regression calculation functionality and serving as a base class for various regression implementations.
        /// </summary>
        public abstract class RegressionCalculator
        {
                /// <summary>
                /// Initialize an instance of the <see cref="RegressionCalculator"/> class.
                /// </summary>
                /// <param name="coeffA">The coeff. A</param>
                /// <param name="coeffB">The coeff. B</param>
                /// <param name="coeffC">The coeff. C</param>
                /// <param name="coeffD">The coeff. D</param>
                public RegressionCalculator(
                               double coeffA = 0,
                               double coeffB = 0,
                               double coeffC = 0,
                               double coeffD = 0)
                {
                        // Derived classes pass their own defaults for the starting curve.
                        this.CoeffA = coeffA;
                        this.CoeffB = coeffB;
                        this.CoeffC = coeffC;
                        this.CoeffD = coeffD;
                }

                /// <summary>
                /// Gets or sets the best fit error.
                /// </summary>
                /// <value>
                /// The best fit error.
                /// </value>
                public double BestFitError { get; set; }

                /// <summary>
                /// Gets or sets the coefficient A.
                /// </summary>
                /// <value>
                /// The coefficient A.
                /// </value>
                public double CoeffA { get; set; }

                /// <summary>
                /// Gets or sets the coefficient B.
                /// </summary>
                /// <value>
                /// The coefficient B.
                /// </value>
                public double CoeffB { get; set; }

                /// <summary>
                /// Gets or sets the coefficient C.
                /// </summary>
                /// <value>
                /// The coefficient C.
                /// </value>
                public double CoeffC { get; set; }

                /// <summary>
                /// Gets or sets the coefficient D.
                /// </summary>
                /// <value>
                /// The coefficient D.
                /// </value>
                public double CoeffD { get; set; }

                /// <summary>
                /// Calculates the best fit coefficients based on the <see cref="dataPointsToFit"/> and a <see cref="CalibrationRuleSet"/>.
                /// </summary>
                /// <param name="dataPointsToFit">The data points to fit.</param>
                /// <returns></returns>
                public abstract List<Point> CalculateBestFitCoefficients(List<Point> dataPointsToFit, CalibrationRuleSet RuleSet);

                /// <summary>
                /// Gets the best fit points for the current best fit coefficients.
                /// </summary>
                /// <returns></returns>
                public abstract List<Point> GetBestFitPoints();

                /// <summary>
                /// Gets the best fit points for the given calibration points list and algorithm.
                /// </summary>
                /// <param name="points">The list of points.</param>
                /// <returns></returns>
                public abstract List<Point> GetBestFitPoints(List<Point> points);

                /// <summary>
                /// Gets the best fit total error and sets the <see cref="BestFitError"/> property.
                /// </summary>
                /// <param name="dataPointsToCheck">The data points to check.</param>
                /// <returns></returns>
                public abstract double GetBestFitTotalError(List<Point> dataPointsToCheck);
        }
}

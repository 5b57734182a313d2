using System;

namespace Dalvevio.Math
{
        /// <summary>
        /// Enumeration for fixed calibration rule set errors.
        /// </summary>
        public enum CalibrationRuleError
        {
                /// <summary>
                /// No rule error. All calibration rules were met.
                /// </summary>
                NONE = 0,

                /// <summary>
                /// No data points in calibration set.
                /// </summary>
                NO_DATAPOINTS,

                /// <summary>
                /// Not enough data points in calibration set.
                /// </summary>
                NOT_ENOUGH_DATAPOINTS,

                /// <summary>
                /// Too little range in values set of calibration data. Use the average slope instead of calculating the best of fit slope.
                /// </summary>
                TOO_LITTLE_SPREAD_AVERAGE_SLOPE_USED,

                /// <summary>
                /// Too little range in the calibration data and the slope was above the coarse sand limit.
                /// </summary>
                TOO_LITTLE_SPREAD_COARSE_SAND_SLOPE,

                /// <summary>
                /// Too little range in the calibration data and the slope was below the fine sand limit.
                /// </summary>
                TOO_LITTLE_SPREAD_FINE_SAND_SLOPE,

                /// <summary>
                /// The rule set encountered gradient out of bounds.
                /// </summary>
                GRADIENT_OUT_OF_BOUNDS,

                /// <summary>
                /// The rule set encountered the intercept (y-intercept) out of bounds.
                /// </summary>
                INTERCEPT_OUT_OF_BOUNDS
        }

        /// <summary>
        /// Enumeration for fixed rule calibration sets of materials
        /// </summary>
        public enum CalibrationRuleSet
        {
                /// <summary>
                /// No rule set is applied to this data.
                /// </summary>
                NoRules = 0,

                /// <summary>
                /// Sand in the x and y range.
                /// </summary>
                Sand_0_2,

                /// <summary>
                /// Sand in the x and y range.
                /// </summary>
                Sand_0_4,

                /// <summary>
                /// Gravel in the x and y range.
                /// </summary>
                Gravel_4_8,

                /// <summary>
                /// Stone in the x and y range.
                /// </summary>
                Stone_8_16,

                /// <summary>
                /// Stone in the x and y range.
                /// </summary>
                Stone_16_22
        }

        /// <summary>
        /// Calculates the seed point based on the current values and coefficients.
        /// </summary>
        public static class SeedPointCalculator
        {
                /// <summary>
                /// Calculates the seed point from the given seed point values and input coefficients.
                /// 
                /// Loops from 100 to 0 in 0.0001 steps. If the unscaled to brix conversion is greater then the current seed point, 
                /// sets the i (current value) to the tempVal and breaks out.
                /// 
                /// Returns the tempVal converted from unscaled to brix given the new coefficients.
                /// </summary>
                /// <param name="CurrentSeedPoint">The current seed point.</param>
                /// <param name="CurrentCoefficients">The current coefficients.</param>
                /// <param name="NewCoefficients">The new coefficients.</param>
                /// <returns></returns>
                public static double CalculateSeedPoint(
                               double CurrentSeedPoint,
                               CalibrationCoefficients CurrentCoefficients,
                               CalibrationCoefficients NewCoefficients)
                {
                        double tempVal = 0;
                        // Scans downward from 100 to 0 in steps of 0.0001, up to a million
                        // evaluations, and stops at the first input whose value exceeds the seed
                        // point. With floating steps, the last value tried may not be exactly 0.
                        for (double i = 100; i >= 0; i -= 0.0001)
                        {
                                if (UnscaledToBrix(i, CurrentCoefficients) > CurrentSeedPoint)
                                {
                                        // If no input exceeds the seed point, tempVal stays 0 and
                                        // the result is the new curve at 0.
                                        tempVal = i;
                                        break;
                                }
                        }

                        // Maps the same raw input through the new coefficients, so the seed keeps
                        // its raw reading across a recalibration.
                        return UnscaledToBrix(tempVal, NewCoefficients);
                }

                /// <summary>
                /// Conversion between unscaled to brix given the input unscaled value and calibration coefficients.
                /// </summary>
                /// <param name="UnscaledValue">The unscaled value.</param>
                /// <param name="Coefficents">The coefficents.</param>
                /// <returns></returns>
                public static double UnscaledToBrix(double UnscaledValue, CalibrationCoefficients Coefficents)
                {
                        // Same curve as the BRIX fit: A - B*exp(C*x)/100000 + D*x^2/1000; for
                        // example A 101, B 0.15, C 0.17, D -2.5 at x 0 gives 101 - 0.0000015 =
                        // 100.9999985.
                        return Coefficents.ACoeff - Coefficents.BCoeff * System.Math.Exp(Coefficents.CCoeff * UnscaledValue) / 100000 + Coefficents.DCoeff * UnscaledValue * UnscaledValue / 1000;
                }
        }
}

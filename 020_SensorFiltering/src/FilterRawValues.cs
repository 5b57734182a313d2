/*
 * Passes timestamped raw readings through a rate limiter, then a three-section recursive filter,
 * then a two-stage exponential smoother, for either one value stream or the five mode values
 * ModeF, ModeA, ModeV, ModeE and ModeI together. The memory for every stage is held in static
 * fields, so all instances share one history. Each constructor call resets that history, while the
 * filter coefficients live in the instance field DSP. Since every stage feeds back its earlier
 * outputs, results depend on entry order and on earlier calls. Two helpers map sensor
 * configurations and products to the product type the filters need.
 */
using System;
using System.Collections.Generic;
using SensorCommunication.Contracts;
using SensorClass;

namespace SensorFiltering
{
	/// <summary>
	/// Class <c>FilterRawValues</c> applies the various filters to a list of raw sensor measurements.
	/// </summary>
    public class FilterRawValues
    {
        /// <summary>
        /// State for filter section A in the single-stream path: ad is the newest intermediate
        /// value, ay is the section output, and az1/az2 hold the intermediate values from one and
        /// two samples back. Sections B and C below follow the same pattern and feed one into the
        /// next.
        /// </summary>
        private static double ad = 0;
        private static double ay = 0;
        private static double az1 = 0;
        private static double az2 = 0;

        private static double bd = 0;
        private static double by = 0;
        private static double bz1 = 0;
        private static double bz2 = 0;

        private static double cd = 0;
        private static double cy = 0;
        private static double cz1 = 0;
        private static double cz2 = 0;

        /// <summary>
        /// Coefficient set used by DSPFilter and MultiModeDSP. Their DSPType argument only decides
        /// whether filtering happens at all. The coefficients always come from this field, which is
        /// set by the constructor or by SetDSPFilter.
        /// </summary>
        private DSPSettings DSP;
        /// <summary>
        /// Running first-stage average for SmoothingFilter. It persists between calls and is not
        /// touched while the filter time resolves to zero.
        /// </summary>
        private static double interimValue = 0;
        /// <summary>
        /// Five-slot versions of the section state for MultiModeDSP, one slot per mode in the order
        /// F, A, V, E, I (indices 0 to 4).
        /// </summary>
        private static double[] MMad = new double[5];
        private static double[] MMay = new double[5];
        private static double[] MMaz1 = new double[5];
        private static double[] MMaz2 = new double[5];

        private static double[] MMbd = new double[5];
        private static double[] MMby = new double[5];
        private static double[] MMbz1 = new double[5];
        private static double[] MMbz2 = new double[5];

        private static double[] MMcd = new double[5];
        private static double[] MMcy = new double[5];
        private static double[] MMcz1 = new double[5];
        private static double[] MMcz2 = new double[5];

        /// <summary>
        /// InterimValues is the per-mode first-stage average for MutliModeFilterTime.
        /// InterimSlewUnscaled holds the last rate-limited output for each index. Both the
        /// single-stream path (indexed by Mode) and the multi-mode path (indices 0 to 4) read and
        /// write InterimSlewUnscaled, so they share it.
        /// </summary>
        private static double[] InterimValues = new double[5];
        private static double[] InterimSlewUnscaled = new double[5];

        /// <summary>
        /// Setting all state to zero restarts every stage from rest. This is the only place the
        /// static history is cleared, so it also clears history for every other instance. For
        /// example, the first rate-limited value after construction is measured against 0.
        /// </summary>
        public FilterRawValues(DSPType DSPSettings)
        {
            DSP = new DSPSettings(DSPSettings);   // Initialize the low pass filter parameters for the selected filter level

			//  Set up variables to hold DSP input and output values for data & 2 previous values
			ad = 0; ay = 0; az1 = 0; az2 = 0;
			bd = 0; by = 0; bz1 = 0; bz2 = 0;
			cd = 0; cy = 0; cz1 = 0; cz2 = 0;

			interimValue = 0;
			MMad = new double[5];
			MMay = new double[5];
			MMaz1 = new double[5];
			MMaz2 = new double[5];

			MMbd = new double[5];
			MMby = new double[5];
			MMbz1 = new double[5];
			MMbz2 = new double[5];

			MMcd = new double[5];
			MMcy = new double[5];
			MMcz1 = new double[5];
			MMcz2 = new double[5];

			InterimValues = new double[5];
			InterimSlewUnscaled = new double[5];
        }

		/// <summary>
		/// Only the coefficients change here. The section history is kept, so the new level
		/// continues from the old filter state instead of restarting.
		/// </summary>
		public void SetDSPFilter(DSPType DSPSettings)
        {
            DSP = new DSPSettings(DSPSettings);   // Initialize the low pass filter parameters for the selected filter level
        }

        /// <summary>
        /// Method <c>ApplyAllFiltersSingleMode</c> cycles through the full list of raw sensor measurements and 
        /// applies the selected slew rate filter, the digital signal processing filter and the filter time filter to each raw measurement.
        /// </summary>
        /// <param name="RawSensorMeasurements">A Dictionary list of time stamped raw measurements</param>
        /// <param name="SlewRatePositive">The desired positive edge slew rate</param>
        /// <param name="SlewRateNeg">The desired negative edge slew rate</param>
        /// <param name="DSPSettings">The desired DSP setting</param>
        /// <param name="FilterTime">The desired filter time</param>
        /// <param name="ProductType">The type of sensor</param>
        /// <param name="SeedPoint">first starting point for the filter</param>
        /// <returns>Returns a Dictionary List of time stamped filtered measurements</returns>
        public Dictionary<DateTime, double> ApplyAllFiltersSingleMode(
            Dictionary<DateTime, double> RawSensorMeasurements,
            EnumsFilter.SlewRate SlewRatePositive,
            EnumsFilter.SlewRate SlewRateNeg,
            DSPType DSPSettings,
            int FilterTime,
            EnumsFilter.ProductType ProductType,
            double SeedPoint,
            int Mode)

        {
            // SeedPoint is the starting value for the smoother's second stage. A seed close to the
            // first reading stops the output from climbing slowly up from zero.
            double previousFilteredValue = SeedPoint;
            Dictionary<DateTime, double> returnValue = new Dictionary<DateTime, double>();
            // The stages keep state from one entry to the next, so the output depends on the order
            // in which the dictionary yields its entries.
            foreach (KeyValuePair<DateTime, double> measurement in RawSensorMeasurements)
            {
                KeyValuePair<DateTime, double> dataPoint = measurement;

                // Mode is used as the slot index into InterimSlewUnscaled, so it must be between 0
                // and 4. Any other value throws IndexOutOfRangeException.
                dataPoint = DualSlewRateFilter(dataPoint, ProductType, SlewRatePositive, SlewRateNeg, Mode);

                // The coefficients come from the DSP field. DSPSettings here only turns the filter
                // on or off.
                dataPoint = DSPFilter(dataPoint, DSPSettings);

                // The smoothed value is fed back as the previous value for the next entry. This
                // makes the second stage recursive across the whole run.
                dataPoint = SmoothingFilter(dataPoint, ProductType, FilterTime, previousFilteredValue);
                previousFilteredValue = dataPoint.Value;
                returnValue.Add(dataPoint.Key, dataPoint.Value);
            }
            return returnValue;
        }

        /// <summary>
        /// Multi-mode version of ApplyAllFiltersSingleMode. It runs the same three stages on all
        /// five mode values of each entry, using the per-mode state arrays, and SeedPoint gives the
        /// starting previous values for every mode.
        /// </summary>
        public Dictionary<DateTime, ModeAnalysisParameters> ApplyAllFiltersMultiMode(
            Dictionary<DateTime, ModeAnalysisParameters> RawSensorMeasurements,
            EnumsFilter.SlewRate slewRatePositive,
            EnumsFilter.SlewRate slewRateNegative,
            DSPType DSPType,
            int filterTime,
            EnumsFilter.ProductType productType,
            ModeAnalysisParameters SeedPoint)
        {
            ModeAnalysisParameters previousFilteredValue = SeedPoint;
            Dictionary<DateTime, ModeAnalysisParameters> returnValue = new Dictionary<DateTime, ModeAnalysisParameters>();
            foreach (KeyValuePair<DateTime, ModeAnalysisParameters> measurement in RawSensorMeasurements)

            {
                KeyValuePair<DateTime, ModeAnalysisParameters> dataPoint = measurement;

                dataPoint = MultiModeSlew(dataPoint, productType, slewRatePositive, slewRateNegative);

                // The DSP input is rebuilt from InterimSlewUnscaled instead of taken from the slew
                // result. MultiModeSlew writes the same five values it returns into slots 0 to 4
                // in both of its branches, so the two sources match.
                ModeAnalysisParameters MAPRaw = new ModeAnalysisParameters();
                MAPRaw.ModeF = InterimSlewUnscaled[0];
                MAPRaw.ModeA = InterimSlewUnscaled[1];
                MAPRaw.ModeV = InterimSlewUnscaled[2];
                MAPRaw.ModeE = InterimSlewUnscaled[3];
                MAPRaw.ModeI = InterimSlewUnscaled[4];
                KeyValuePair<DateTime, ModeAnalysisParameters> dataPointRaw = new KeyValuePair<DateTime, ModeAnalysisParameters>(dataPoint.Key, MAPRaw);
                dataPoint = MultiModeDSP(dataPointRaw, DSPType);

                // Seeding each step with the previous filtered result makes the second smoothing
                // stage recursive for every mode.
                dataPoint = MutliModeFilterTime(dataPoint, productType, filterTime, previousFilteredValue);
                previousFilteredValue = dataPoint.Value;
                returnValue.Add(dataPoint.Key, dataPoint.Value);
            }
            return returnValue;
        }

        /// <summary>
        /// Limits how far a value can rise or fall from the previous limited value stored in
        /// InterimSlewUnscaled at the given index. The step sizes come from
        /// FilterConfiguration.SetSlew for the product type. If both resolve to zero, the input
        /// passes through unchanged, but its value is still stored so a later limit starts from the
        /// current level.
        /// </summary>
        public static KeyValuePair<DateTime, double> DualSlewRateFilter(KeyValuePair<DateTime, double> DataPoint, EnumsFilter.ProductType ProductType,
                                                                        EnumsFilter.SlewRate SlewRatePlus, EnumsFilter.SlewRate SlewRateNeg, int InterimSlewIndex)
        {
            double slewNeg = FilterConfiguration.SetSlew(ProductType, SlewRateNeg);
            double slewPos = FilterConfiguration.SetSlew(ProductType, SlewRatePlus);
            // no slew filter
            if (slewNeg == 0 && slewPos == 0)
            {
                InterimSlewUnscaled[InterimSlewIndex] = DataPoint.Value;
                return DataPoint;
            }
            else	// using slew filter
            {
                double returnValue;
                // Example: the stored value is 10, slewPos is 2 and slewNeg is 1, so the allowed
                // band is 9 to 12. An input of 15 gives 12, an input of 8 gives 9, and an input of
                // 11 passes through as 11.
                double slewedMeasurementPos = InterimSlewUnscaled[InterimSlewIndex] + slewPos;
                double slewedMeasurementNeg = InterimSlewUnscaled[InterimSlewIndex] - slewNeg;

                if (DataPoint.Value > slewedMeasurementPos)
                {
                    // A zero step on one side means that direction is not limited, even while the
                    // other side is.
                    returnValue = (slewPos == 0) ? DataPoint.Value : slewedMeasurementPos;
                }
                else if (DataPoint.Value < slewedMeasurementNeg)
                {
                    returnValue = (slewNeg == 0) ? DataPoint.Value : slewedMeasurementNeg;
                }
                else
                {
                    returnValue = DataPoint.Value;
                }
                // The limited value, not the raw input, becomes the reference for the next call. A
                // large jump therefore takes several samples to reach: from 0 with slewPos 2, an
                // input of 100 gives 2, then 4, and so on.
                InterimSlewUnscaled[InterimSlewIndex] = returnValue;
                return new KeyValuePair<DateTime, double>(DataPoint.Key, returnValue);
            }
        }

        /// <summary>
        /// Runs one value through three chained second-order recursive sections, A then B then C,
        /// and returns the output of C. Only DSPType.None bypasses the filter here; every other
        /// value runs with the current DSP coefficients.
        /// </summary>
        public KeyValuePair<DateTime, double> DSPFilter(KeyValuePair<DateTime, double> DataPoint, DSPType DSPType)
        {
            if (DSPType != DSPType.None)
            {
                // Each section computes d = Gain*x - a1*z1 - a2*z2 and then outputs y = d + 2*z1 +
                // z2. From zero state, the first sample gives ay = Gain*x, by = Gain²*x and cy =
                // Gain³*x, so the output starts near zero and rises over later samples.
                ad = DSP.Gain * DataPoint.Value - DSP.Aa1 * az1 - DSP.Aa2 * az2;
                ay = ad + az1 * 2 + az2;
                // The delay values must shift after y is computed. Shifting first would make y use
                // the new d in place of the older values.
                az2 = az1;
                az1 = ad;

                // Section B takes section A's output as its input, and section C below takes B's
                // output, so the Gain scaling is applied once per section.
                bd = DSP.Gain * ay - DSP.Ba1 * bz1 - DSP.Ba2 * bz2;
                by = bd + bz1 * 2 + bz2;
                bz2 = bz1;
                bz1 = bd;

                cd = DSP.Gain * by - DSP.Ca1 * cz1 - DSP.Ca2 * cz2;
                cy = cd + cz1 * 2 + cz2;
                cz2 = cz1;
                cz1 = cd;
            }
            else
            {  //no filtering
                // The section state is not updated while bypassed, so turning filtering back on
                // resumes from the last stored values.
                return DataPoint;

            }

            // Filter raw sensor output
            return new KeyValuePair<DateTime, double>(DataPoint.Key, cy);

        }

        /// <summary>
        /// Two-stage exponential smoother. The first stage blends the new value into the static
        /// interimValue, and the second stage blends that result with PreviousFilteredValue. Both
        /// stages use weight 1/filterTime, where filterTime comes from
        /// FilterConfiguration.SetFilterTime for the requested time and product.
        /// </summary>
        public static KeyValuePair<DateTime, double> SmoothingFilter(KeyValuePair<DateTime, double> DataPoint, EnumsFilter.ProductType ProductType, double FilterTime, double PreviousFilteredValue)
        {
            double filterTime = FilterConfiguration.SetFilterTime(FilterTime, ProductType);
            double returnResult = 0;

            if (filterTime > 0)
            {
                // Example: filterTime is 4 and interimValue and PreviousFilteredValue are both 0.
                // An input of 8 gives interimValue = (8 + 3*0)/4 = 2, and the result is (2 +
                // 3*0)/4 = 0.5. A filterTime of 1 makes both stages return the input unchanged.
                interimValue = (DataPoint.Value + (filterTime - 1) * interimValue) / filterTime;
                returnResult = (interimValue + (filterTime - 1) * PreviousFilteredValue) / filterTime;
                PreviousFilteredValue = returnResult;
            }
            else
            {
                // The input is returned as-is, and interimValue is left unchanged until the filter
                // time becomes positive again.
                returnResult = DataPoint.Value;  // no filter for time equal to 0
            }

            return new KeyValuePair<DateTime, double>(DataPoint.Key, returnResult);

        }

        /// <summary>
        /// Applies the SmoothingFilter formula to each of the five mode values, with
        /// InterimValues[0..4] as the first-stage averages and the matching fields of
        /// PreviousValues as the second-stage inputs.
        /// </summary>
        public static KeyValuePair<DateTime, ModeAnalysisParameters> MutliModeFilterTime(KeyValuePair<DateTime, ModeAnalysisParameters> DataPoint, EnumsFilter.ProductType productType,
                                                                                         double FilterTime, ModeAnalysisParameters PreviousValues)
        {
            double[] FilteredValues = new double[5];
            double filterTime = FilterConfiguration.SetFilterTime(FilterTime, productType);

            if (filterTime > 0)
            {
                InterimValues[0] = (DataPoint.Value.ModeF + (filterTime - 1) * InterimValues[0]) / filterTime;
                FilteredValues[0] = (InterimValues[0] + (filterTime - 1) * PreviousValues.ModeF) / filterTime;
                InterimValues[1] = (DataPoint.Value.ModeA + (filterTime - 1) * InterimValues[1]) / filterTime;
                FilteredValues[1] = (InterimValues[1] + (filterTime - 1) * PreviousValues.ModeA) / filterTime;
                InterimValues[2] = (DataPoint.Value.ModeV + (filterTime - 1) * InterimValues[2]) / filterTime;
                FilteredValues[2] = (InterimValues[2] + (filterTime - 1) * PreviousValues.ModeV) / filterTime;
                InterimValues[3] = (DataPoint.Value.ModeE + (filterTime - 1) * InterimValues[3]) / filterTime;
                FilteredValues[3] = (InterimValues[3] + (filterTime - 1) * PreviousValues.ModeE) / filterTime;
                InterimValues[4] = (DataPoint.Value.ModeI + (filterTime - 1) * InterimValues[4]) / filterTime;
                FilteredValues[4] = (InterimValues[4] + (filterTime - 1) * PreviousValues.ModeI) / filterTime;

            }
            else
            {
                // With no smoothing, the input entry is returned unchanged and InterimValues keeps
                // its old contents.
                return DataPoint;
            }
            ModeAnalysisParameters returnResult = new ModeAnalysisParameters();
            returnResult.ModeF = FilteredValues[0];
            returnResult.ModeA = FilteredValues[1];
            returnResult.ModeV = FilteredValues[2];
            returnResult.ModeE = FilteredValues[3];
            returnResult.ModeI = FilteredValues[4];
            return new KeyValuePair<DateTime, ModeAnalysisParameters>(DataPoint.Key, returnResult);
        }

        /// <summary>
        /// Rate-limits all five mode values. Each one calls DualSlewRateFilter with its own slot
        /// index, 0 to 4, in the order F, A, V, E, I, so every mode keeps a separate limited
        /// history.
        /// </summary>
        public static KeyValuePair<DateTime, ModeAnalysisParameters> MultiModeSlew(KeyValuePair<DateTime, ModeAnalysisParameters> DataPoint, EnumsFilter.ProductType ProductType, EnumsFilter.SlewRate posSlew, EnumsFilter.SlewRate negSlew)
        {
            //  get slew setting for product type and select slew rate setting
            double selectedSlewNeg = FilterConfiguration.SetSlew(ProductType, negSlew);
            double selectedSlewPos = FilterConfiguration.SetSlew(ProductType, posSlew);
            // Even with no limiting, the raw values are copied into slots 0 to 4.
            // ApplyAllFiltersMultiMode reads those slots as the DSP input, and a later limit will
            // start from these values.
            if ((selectedSlewNeg == 0) & (selectedSlewPos == 0))          // no slew filter
            {
                InterimSlewUnscaled[0] = DataPoint.Value.ModeF;
                InterimSlewUnscaled[1] = DataPoint.Value.ModeA;
                InterimSlewUnscaled[2] = DataPoint.Value.ModeV;
                InterimSlewUnscaled[3] = DataPoint.Value.ModeE;
                InterimSlewUnscaled[4] = DataPoint.Value.ModeI;
                return DataPoint;
            }
            else
            {
                KeyValuePair<DateTime, double> datapoint0 = DualSlewRateFilter(new KeyValuePair<DateTime, double>(DataPoint.Key, DataPoint.Value.ModeF), ProductType, posSlew, negSlew, 0);
                KeyValuePair<DateTime, double> datapoint1 = DualSlewRateFilter(new KeyValuePair<DateTime, double>(DataPoint.Key, DataPoint.Value.ModeA), ProductType, posSlew, negSlew, 1);
                KeyValuePair<DateTime, double> datapoint2 = DualSlewRateFilter(new KeyValuePair<DateTime, double>(DataPoint.Key, DataPoint.Value.ModeV), ProductType, posSlew, negSlew, 2);
                KeyValuePair<DateTime, double> datapoint3 = DualSlewRateFilter(new KeyValuePair<DateTime, double>(DataPoint.Key, DataPoint.Value.ModeE), ProductType, posSlew, negSlew, 3);
                KeyValuePair<DateTime, double> datapoint4 = DualSlewRateFilter(new KeyValuePair<DateTime, double>(DataPoint.Key, DataPoint.Value.ModeI), ProductType, posSlew, negSlew, 4);
                ModeAnalysisParameters returnResult = new ModeAnalysisParameters();
                returnResult.ModeF = datapoint0.Value;
                returnResult.ModeA = datapoint1.Value;
                returnResult.ModeV = datapoint2.Value;
                returnResult.ModeE = datapoint3.Value;
                returnResult.ModeI = datapoint4.Value;
                return new KeyValuePair<DateTime, ModeAnalysisParameters>(DataPoint.Key, returnResult);
            }
        }

        //	----------------------------------------------------------------------------------
        //! <summary>
        //! Applies the DSP filter on the 5 raw mode values.
        //! </summary>
        public KeyValuePair<DateTime, ModeAnalysisParameters> MultiModeDSP(KeyValuePair<DateTime, ModeAnalysisParameters> DataPoint, DSPType DSPType)
        {
            // Unlike DSPFilter, NotSupported is also passed through here. DSPSettings gives that
            // value all-zero coefficients, so running it would only produce zeros.
            if (DSPType != DSPType.None && DSPType != DSPType.NotSupported)
            {
                // Filter raw sensor f
                MMad[0] = (DSP.Gain * DataPoint.Value.ModeF) - (DSP.Aa1 * MMaz1[0]) - (DSP.Aa2 * MMaz2[0]);
                MMay[0] = MMad[0] + (MMaz1[0] * 2) + MMaz2[0];
                MMaz2[0] = MMaz1[0];
                MMaz1[0] = MMad[0];

                MMbd[0] = (DSP.Gain * MMay[0]) - (DSP.Ba1 * MMbz1[0]) - (DSP.Ba2 * MMbz2[0]);
                MMby[0] = MMbd[0] + (MMbz1[0] * 2) + MMbz2[0];
                MMbz2[0] = MMbz1[0];
                MMbz1[0] = MMbd[0];

                MMcd[0] = (DSP.Gain * MMby[0]) - (DSP.Ca1 * MMcz1[0]) - (DSP.Ca2 * MMcz2[0]);
                MMcy[0] = MMcd[0] + (MMcz1[0] * 2) + MMcz2[0];
                MMcz2[0] = MMcz1[0];
                MMcz1[0] = MMcd[0];

                // Filter raw sensor a
                MMad[1] = (DSP.Gain * DataPoint.Value.ModeA) - (DSP.Aa1 * MMaz1[1]) - (DSP.Aa2 * MMaz2[1]);
                MMay[1] = MMad[1] + (MMaz1[1] * 2) + MMaz2[1];
                MMaz2[1] = MMaz1[1];
                MMaz1[1] = MMad[1];

                MMbd[1] = (DSP.Gain * MMay[1]) - (DSP.Ba1 * MMbz1[1]) - (DSP.Ba2 * MMbz2[1]);
                MMby[1] = MMbd[1] + (MMbz1[1] * 2) + MMbz2[1];
                MMbz2[1] = MMbz1[1];
                MMbz1[1] = MMbd[1];

                MMcd[1] = (DSP.Gain * MMby[1]) - (DSP.Ca1 * MMcz1[1]) - (DSP.Ca2 * MMcz2[1]);
                MMcy[1] = MMcd[1] + (MMcz1[1] * 2) + MMcz2[1];
                MMcz2[1] = MMcz1[1];
                MMcz1[1] = MMcd[1];

                // Filter raw sensor v
                MMad[2] = (DSP.Gain * DataPoint.Value.ModeV) - (DSP.Aa1 * MMaz1[2]) - (DSP.Aa2 * MMaz2[2]);
                MMay[2] = MMad[2] + (MMaz1[2] * 2) + MMaz2[2];
                MMaz2[2] = MMaz1[2];
                MMaz1[2] = MMad[2];

                MMbd[2] = (DSP.Gain * MMay[2]) - (DSP.Ba1 * MMbz1[2]) - (DSP.Ba2 * MMbz2[2]);
                MMby[2] = MMbd[2] + (MMbz1[2] * 2) + MMbz2[2];
                MMbz2[2] = MMbz1[2];
                MMbz1[2] = MMbd[2];

                MMcd[2] = (DSP.Gain * MMby[2]) - (DSP.Ca1 * MMcz1[2]) - (DSP.Ca2 * MMcz2[2]);
                MMcy[2] = MMcd[2] + (MMcz1[2] * 2) + MMcz2[2];
                MMcz2[2] = MMcz1[2];
                MMcz1[2] = MMcd[2];

                // Filter raw sensor e
                MMad[3] = (DSP.Gain * DataPoint.Value.ModeE) - (DSP.Aa1 * MMaz1[3]) - (DSP.Aa2 * MMaz2[3]);
                MMay[3] = MMad[3] + (MMaz1[3] * 2) + MMaz2[3];
                MMaz2[3] = MMaz1[3];
                MMaz1[3] = MMad[3];

                MMbd[3] = (DSP.Gain * MMay[3]) - (DSP.Ba1 * MMbz1[3]) - (DSP.Ba2 * MMbz2[3]);
                MMby[3] = MMbd[3] + (MMbz1[3] * 2) + MMbz2[3];
                MMbz2[3] = MMbz1[3];
                MMbz1[3] = MMbd[3];

                MMcd[3] = (DSP.Gain * MMby[3]) - (DSP.Ca1 * MMcz1[3]) - (DSP.Ca2 * MMcz2[3]);
                MMcy[3] = MMcd[3] + (MMcz1[3] * 2) + MMcz2[3];
                MMcz2[3] = MMcz1[3];
                MMcz1[3] = MMcd[3];

                // Filter raw sensor i
                MMad[4] = (DSP.Gain * DataPoint.Value.ModeI) - (DSP.Aa1 * MMaz1[4]) - (DSP.Aa2 * MMaz2[4]);
                MMay[4] = MMad[4] + (MMaz1[4] * 2) + MMaz2[4];
                MMaz2[4] = MMaz1[4];
                MMaz1[4] = MMad[4];

                MMbd[4] = (DSP.Gain * MMay[4]) - (DSP.Ba1 * MMbz1[4]) - (DSP.Ba2 * MMbz2[4]);
                MMby[4] = MMbd[4] + (MMbz1[4] * 2) + MMbz2[4];
                MMbz2[4] = MMbz1[4];
                MMbz1[4] = MMbd[4];

                MMcd[4] = (DSP.Gain * MMby[4]) - (DSP.Ca1 * MMcz1[4]) - (DSP.Ca2 * MMcz2[4]);
                MMcy[4] = MMcd[4] + (MMcz1[4] * 2) + MMcz2[4];
                MMcz2[4] = MMcz1[4];
                MMcz1[4] = MMcd[4];

                ModeAnalysisParameters MAP = new ModeAnalysisParameters();
                MAP.ModeF = MMcy[0];
                MAP.ModeA = MMcy[1];
                MAP.ModeV = MMcy[2];
                MAP.ModeE = MMcy[3];
                MAP.ModeI = MMcy[4];
                return new KeyValuePair<DateTime, ModeAnalysisParameters>(DataPoint.Key, MAP);
            }
            else
            {
                return DataPoint;

            }
        }
        
        /// <summary>
        /// Maps a sensor configuration value to the product type used for slew and smoothing
        /// lookups. The mapping is a fixed table with no rule behind it, and several configurations
        /// map to the same product type.
        /// </summary>
        public static EnumsFilter.ProductType GetProductTypeFromCustomConfig(Sensor.SensorConfig Config)
        {
            switch (Config)
            {  
                case Sensor.SensorConfig.BasicOrganicsIndicatorVPortForwardLooking:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsIndicatorVPortDownwardLooking:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsVPortForwardLooking:
                    return EnumsFilter.ProductType.HydroProbe;                
                case Sensor.SensorConfig.BasicOrganicsVPortDownwardLooking:
                    return EnumsFilter.ProductType.HydroMix;
                case Sensor.SensorConfig.BasicOrganicsIndicatorMicrowaveFeedForwardLooking:
                    return EnumsFilter.ProductType.HydroMix;
                case Sensor.SensorConfig.BasicOrganicsIndicatorMicrowaveFeedDownwardLooking:
                    return EnumsFilter.ProductType.HydroMix;
                case Sensor.SensorConfig.BasicOrganicsMicrowaveFeedForwardLooking:
                    return EnumsFilter.ProductType.HydroMix;
                case Sensor.SensorConfig.BasicOrganicsMicrowaveFeedDownwardLooking:
                    return EnumsFilter.ProductType.HydroTrac;
                case Sensor.SensorConfig.BasicInorganicsVPortForwardLooking:
                    return EnumsFilter.ProductType.HydroTrac;
                case Sensor.SensorConfig.BasicInorganicsVPortDownwardLooking:
                    return EnumsFilter.ProductType.Orbiter;
                case Sensor.SensorConfig.BasicInorganicsMicrowaveFeedForwardLooking:
                    return EnumsFilter.ProductType.Orbiter;
                case Sensor.SensorConfig.BasicInorganicsMicrowaveFeedDownwardLooking:
                    return EnumsFilter.ProductType.Orbiter;
                case Sensor.SensorConfig.BasicOrganicsIndicatorVPortForwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsIndicatorVPortDownwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsVPortForwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsVPortDownwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroMix;
                case Sensor.SensorConfig.BasicOrganicsIndicatorMicrowaveFeedForwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsIndicatorMicrowaveFeedDownwardLookingNoDensity:
                    return EnumsFilter.ProductType.Orbiter;
                case Sensor.SensorConfig.BasicOrganicsMicrowaveFeedForwardLookingNoDensity:
                    return   EnumsFilter.ProductType.HydroTrac;
                case Sensor.SensorConfig.BasicOrganicsMicrowaveFeedDownwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicInorganicsVPortForwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroTrac;
                case Sensor.SensorConfig.BasicInorganicsVPortDownwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicInorganicsMicrowaveFeedForwardLookingNoDensity:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicInorganicsMicrowaveFeedDownwardLookingNoDensity:
                    return   EnumsFilter.ProductType.HydroMix;
                case Sensor.SensorConfig.BasicOrganicsIndicatorVPortForwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsIndicatorVPortDownwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsVPortForwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsVPortDownwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsIndicatorMicrowaveFeedForwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroMix;
                case Sensor.SensorConfig.BasicOrganicsIndicatorMicrowaveFeedDownwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsMicrowaveFeedForwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicOrganicsMicrowaveFeedDownwardLookingFourModes:
                    return EnumsFilter.ProductType.eTraceMix;
                case Sensor.SensorConfig.BasicInorganicsVPortForwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicInorganicsVPortDownwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                case Sensor.SensorConfig.BasicInorganicsMicrowaveFeedForwardLookingFourModes:
                    return EnumsFilter.ProductType.HydroProbe;
                // Any configuration not listed, including values added later, is treated as
                // HydroProbe.
                default:
                    return EnumsFilter.ProductType.HydroProbe;
            }
        }

        /// <summary>
        /// Converts a sensor product value into a filter product type. HydroMix, HydroMix2Wire,
        /// HydroMix2 and HyProMix all map to HydroMix, and Hy4000 maps to HydroProbe.
        /// </summary>
        public static EnumsFilter.ProductType GetProductTypeSensorProductType(Sensor.Product product)
        {
            switch (product)
                {
                    case Sensor.Product.HydroMix:
                        return EnumsFilter.ProductType.HydroMix;
                    case Sensor.Product.Orbiter:
                        return EnumsFilter.ProductType.Orbiter;
                    case Sensor.Product.HydroTrac:
                        return EnumsFilter.ProductType.HydroTrac;
                    case Sensor.Product.HydroMix2Wire:
                        return EnumsFilter.ProductType.HydroMix;
                    case Sensor.Product.HydroProbe:
                        return EnumsFilter.ProductType.HydroProbe;
                    case Sensor.Product.HydroMix2:
                        return EnumsFilter.ProductType.HydroMix;
                    case Sensor.Product.HyProMix:
                        return EnumsFilter.ProductType.HydroMix;
                    case Sensor.Product.Hy4000:
                        return EnumsFilter.ProductType.HydroProbe;
                    case Sensor.Product.eTrace:
                        return EnumsFilter.ProductType.eTraceMix;
                    // Products not listed fall back to HydroProbe, the same default used for
                    // configurations.
                    default:
                        return EnumsFilter.ProductType.HydroProbe;
                }
        }

    }

}

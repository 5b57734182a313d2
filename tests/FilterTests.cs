/*
 * Checks FilterRawValues by feeding it synthetic step inputs, keyed by timestamps one second
 * apart, and asserting the shape of the output. Single wraps one single-mode call with the
 * HydroProbe product type. The tests cover slew-rate limits, smoothing time and each DSP setting.
 * They also check that multi-mode filtering of five mode values matches five separate single-mode
 * runs on the same series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SensorCommunication.Contracts;
using SensorFiltering;
using Xunit;

namespace FenveRia.Tests
{
    // FilterRawValues keeps its state in static fields, so these tests stay in one class and run
    // one after another.
    public class FilterTests
    {
        /// <summary>
        /// A fixed start makes every generated key reproducible across runs.
        /// </summary>
        static readonly DateTime Start = new DateTime(2026, 1, 1);

        // before samples of 0, then after samples of Level
        static Dictionary<DateTime, double> Step(int before, int after, double Level)
        {
            // Step(2, 10, 10) gives keys Start+0 s to Start+11 s, with values 0, 0 and then ten
            // values of 10.
            var d = new Dictionary<DateTime, double>();
            for (int i = 0; i < before + after; i++)
                d.Add(Start.AddSeconds(i), i < before ? 0 : Level);
            return d;
        }

        static double[] Single(DSPType dsp, EnumsFilter.SlewRate up, EnumsFilter.SlewRate down, int filterTime, Dictionary<DateTime, double> input)
        {
            // Both trailing arguments are 0 here; the multi-mode comparison passes the mode index
            // in the last one.
            return new FilterRawValues(dsp).ApplyAllFiltersSingleMode(input, up, down, dsp, filterTime, EnumsFilter.ProductType.HydroProbe, 0, 0).Values.ToArray();
        }

        [Fact]
        public void SingleModeStepIsShapedBySlewLimitsAndSmoothingTime()
        {
            // No filter at all: the output is the input.
            var step = Step(2, 10, 10);
            // DSPType.Unused with no slew and filter time 0 must leave every value untouched.
            Assert.Equal(step.Values, Single(DSPType.Unused, EnumsFilter.SlewRate.None, EnumsFilter.SlewRate.None, 0, step));

            // HydroProbe Light slew lets the value rise 1.0 per sample; Medium lets it fall 0.5.
            var upDown = Step(1, 12, 10);
            // After an 88 s gap two zeros follow a level of 10. The fall limit takes them to 9.5
            // and then 9, giving 15 outputs in all.
            upDown.Add(Start.AddSeconds(100), 0);
            upDown.Add(Start.AddSeconds(101), 0);
            double[] slewed = Single(DSPType.None, EnumsFilter.SlewRate.Light, EnumsFilter.SlewRate.Medium, 0, upDown);
            Assert.Equal(new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10, 9.5, 9 }, slewed);
            // A numeric level past Heavy gives HydroProbe (21522 * 10 - 76087) / 10000 per sample.
            Assert.Equal(13.9133, Single(DSPType.None, (EnumsFilter.SlewRate)10, EnumsFilter.SlewRate.None, 0, Step(1, 2, 100))[1], 9);

            // Smoothing level 1 (16 samples) rises without overshoot; level 2 (38) lags behind it.
            var longStep = Step(0, 400, 10);
            double[] smooth1 = Single(DSPType.None, EnumsFilter.SlewRate.None, EnumsFilter.SlewRate.None, 1, longStep);
            double[] smooth2 = Single(DSPType.None, EnumsFilter.SlewRate.None, EnumsFilter.SlewRate.None, 2, longStep);
            // Level 1's first output is 10 / 16 / 16 = 0.0390625, the first input divided by 16
            // twice.
            Assert.Equal(10.0 / 16 / 16, smooth1[0], 9);
            for (int i = 1; i < smooth1.Length; i++)
            {
                // Strictly rising and never above 10 means there is no overshoot. Comparing at
                // every index shows that level 2 lags throughout.
                Assert.True(smooth1[i] > smooth1[i - 1] && smooth1[i] <= 10);
                Assert.True(smooth2[i] < smooth1[i]);
            }
            // After 400 samples, level 1 has settled to 10 within one decimal place.
            Assert.Equal(10, smooth1.Last(), 1);
        }

        [Fact]
        public void EachDspSettingFiltersTheStepMoreHeavily()
        {
            // 4000 samples give even VeryHeavy time to settle, which the final assert of each pass
            // needs.
            var step = Step(0, 4000, 10);
            var order = new[] { DSPType.VeryLight, DSPType.Light, DSPType.Medium, DSPType.Heavy, DSPType.VeryHeavy };
            // Starting at the step level means VeryLight only has to be below 10 at sample 100.
            double previousAt100 = 10;
            foreach (DSPType dsp in order)
            {
                double[] output = Single(dsp, EnumsFilter.SlewRate.None, EnumsFilter.SlewRate.None, 0, step);
                // Each setting must be strictly lower at sample 100 than the lighter setting
                // before it.
                Assert.True(output[100] < previousAt100, dsp + " is not slower than the lighter setting");
                previousAt100 = output[100];
                // Each setting has unity gain: the step settles at its level.
                Assert.Equal(10, output.Last(), 1);
            }
            // Multi mode passes NotSupported through unfiltered.
            var mode = new Dictionary<DateTime, ModeAnalysisParameters> { { Start, new ModeAnalysisParameters { ModeF = 10 } } };
            // A single ModeF of 10 under NotSupported must come back unchanged at the same key.
            var multi = new FilterRawValues(DSPType.NotSupported).ApplyAllFiltersMultiMode(mode, EnumsFilter.SlewRate.None, EnumsFilter.SlewRate.None, DSPType.NotSupported, 0, EnumsFilter.ProductType.HydroProbe, new ModeAnalysisParameters());
            Assert.Equal(10, multi[Start].ModeF);
        }

        [Fact]
        public void MultiModeFiltersEachModeAsSingleModeDoes()
        {
            var input = new Dictionary<DateTime, ModeAnalysisParameters>();
            for (int i = 0; i < 60; i++)
                input.Add(Start.AddSeconds(i), new ModeAnalysisParameters { ModeF = 10, ModeA = 20, ModeV = 30, ModeE = 40, ModeI = 50 });
            // Light DSP, Light slew both ways and smoothing level 1 all act at once, so the
            // equality below covers the whole chain for each mode.
            var multi = new FilterRawValues(DSPType.Light).ApplyAllFiltersMultiMode(input, EnumsFilter.SlewRate.Light, EnumsFilter.SlewRate.Light, DSPType.Light, 1, EnumsFilter.ProductType.HydroProbe, new ModeAnalysisParameters()).Values.ToArray();

            Func<ModeAnalysisParameters, double>[] modes = { m => m.ModeF, m => m.ModeA, m => m.ModeV, m => m.ModeE, m => m.ModeI };
            for (int mode = 0; mode < 5; mode++)
            {
                // Picks out one mode's series under the same keys, so the single-mode run sees
                // identical input.
                var one = input.ToDictionary(x => x.Key, x => modes[mode](x.Value));
                double[] single = new FilterRawValues(DSPType.Light).ApplyAllFiltersSingleMode(one, EnumsFilter.SlewRate.Light, EnumsFilter.SlewRate.Light, DSPType.Light, 1, EnumsFilter.ProductType.HydroProbe, 0, mode).Values.ToArray();
                Assert.Equal(single, multi.Select(modes[mode]).ToArray());
            }
            // Filtering keeps the order of the levels: ModeI, fed 50, ends above ModeF, fed 10.
            Assert.True(multi.Last().ModeI > multi.Last().ModeF);
        }
    }
}

/*
 * Converts a product type plus a user filter setting into the numeric values a sensor filter uses.
 * SetSlew maps a slew-rate setting to a rate: the four named levels come from per-product constant
 * groups, and any other enum value goes through a linear formula. SetFilterTime turns a smoothing
 * setting into a filter time: values that round to 0–5 use lookup tables, and other values are
 * scaled by a product-specific factor and capped. Both methods are static and keep no state, so
 * they can be called in any order.
 */
using System;

namespace SensorFiltering
{
    public static class FilterConfiguration
    {
        /// <summary>
        /// Slew rates for the named levels, one group per product: HydroMix uses MIX*, HydroProbe
        /// uses PROBE*, and HydroTrac plus any product not listed in SetSlew uses ORBITER*. In each
        /// group None is zero and the value shrinks from Light to Heavy.
        /// </summary>
        private const double MIXNONE = 0.0;
        private const double MIXLIGHT = 0.20;
        private const double MIXMEDIUM = 0.1;
        private const double MIXHEAVY = 0.05;

        private const double PROBENONE = 0.0;
        private const double PROBELIGHT = 1.0;
        private const double PROBEMEDIUM = 0.5;
        private const double PROBEHEAVY = 0.2;

        private const double ORBITERNONE = 0.0;
        private const double ORBITERLIGHT = 1.0;
        private const double ORBITERMEDIUM = 0.5;
        private const double ORBITERHEAVY = 0.2;

        //for valves as control point the filter time is different
        private const int ORBITERSMOOTH0 = 0;
        /// <summary>
        /// Filter times for smoothing levels 1 to 5 on Orbiter and HydroTrac, e.g. level 3 gives
        /// 33.
        /// </summary>
        private const int ORBITERSMOOTH1 = 7;
        private const int ORBITERSMOOTH2 = 16;
        private const int ORBITERSMOOTH3 = 33;
        private const int ORBITERSMOOTH4 = 48;
        private const int ORBITERSMOOTH5 = 65;

        /// <summary>
        /// The same lookup for HydroMix and HydroProbe, with longer times per level, e.g. level 3
        /// gives 75.
        /// </summary>
        private const int MIXSMOOTH0 = 0;
        private const int MIXSMOOTH1 = 16;
        private const int MIXSMOOTH2 = 38;
        private const int MIXSMOOTH3 = 75;
        private const int MIXSMOOTH4 = 112;
        private const int MIXSMOOTH5 = 150;

        /// <summary>
        /// Named levels return a table constant. Any other value cast to SlewRate is used as a
        /// plain integer in the product's linear formula.
        /// </summary>
        public static double SetSlew(EnumsFilter.ProductType productType, EnumsFilter.SlewRate slewRate)
        {
            double tmpSlewRate = 0;

            switch (productType)
            {
                case EnumsFilter.ProductType.HydroMix:
                    switch (slewRate)
                    {
                        case EnumsFilter.SlewRate.None: tmpSlewRate = MIXNONE; break;
                        case EnumsFilter.SlewRate.Light: tmpSlewRate = MIXLIGHT; break;
                        case EnumsFilter.SlewRate.Medium: tmpSlewRate = MIXMEDIUM; break;
                        case EnumsFilter.SlewRate.Heavy: tmpSlewRate = MIXHEAVY; break;
                        // The divisor is a double, so the fraction is kept. Level 10 gives
                        // (4290 - 1467) / 1000.0 = 2.823.
                        default: tmpSlewRate = (429 * ((int)slewRate) - 1467) / 1000.0; break;
                    }
                    break;

                case EnumsFilter.ProductType.HydroProbe:
                    switch (slewRate)
                    {
                        case EnumsFilter.SlewRate.None: tmpSlewRate = PROBENONE; break;
                        case EnumsFilter.SlewRate.Light: tmpSlewRate = PROBELIGHT; break;
                        case EnumsFilter.SlewRate.Medium: tmpSlewRate = PROBEMEDIUM; break;
                        case EnumsFilter.SlewRate.Heavy: tmpSlewRate = PROBEHEAVY; break;
                        // Floating division here as well. Level 10 gives (215220 - 76087) / 10000.0 =
                        // 13.9133.
                        default: tmpSlewRate = (21522 * ((int)slewRate) - 76087) / 10000.0; break;
                    }
                    break;

                // Orbiter has no case here, so it and any other unlisted product get the ORBITER
                // values.
                case EnumsFilter.ProductType.HydroTrac:
                default:
                    switch (slewRate)
                    {
                        case EnumsFilter.SlewRate.None: tmpSlewRate = ORBITERNONE; break;
                        case EnumsFilter.SlewRate.Light: tmpSlewRate = ORBITERLIGHT; break;
                        case EnumsFilter.SlewRate.Medium: tmpSlewRate = ORBITERMEDIUM; break;
                        case EnumsFilter.SlewRate.Heavy: tmpSlewRate = ORBITERHEAVY; break;
                        // Floating division here as well. Level 10 gives (21520 - 7609) / 1000.0 =
                        // 13.911.
                        default: tmpSlewRate = (2152 * ((int)slewRate) - 7609) / 1000.0; break;
                    }
                    break;
            }
            return tmpSlewRate;
        }


        /// <summary>
        /// Products other than the four listed match no case and get the input back unchanged.
        /// </summary>
        public static double SetFilterTime(double filterTime, EnumsFilter.ProductType productType)
        {
            switch (productType)
            {
                case EnumsFilter.ProductType.Orbiter:
                case EnumsFilter.ProductType.HydroTrac:
                    // Convert.ToInt32 rounds to nearest with ties to even, so 2.5 picks level 2.
                    // 5.5 rounds to 6, falls to default and becomes 5.5 * 7 = 38.5. Inputs below
                    // -0.5 also reach default and stay negative, e.g. -2 gives -14. A value below
                    // int's range makes Convert throw OverflowException.
                    if (filterTime < 6)
                    {
                        switch (Convert.ToInt32(filterTime))
                        {
                            case 0: { filterTime = ORBITERSMOOTH0; break; }
                            case 1: { filterTime = ORBITERSMOOTH1; break; }
                            case 2: { filterTime = ORBITERSMOOTH2; break; }
                            case 3: { filterTime = ORBITERSMOOTH3; break; }
                            case 4: { filterTime = ORBITERSMOOTH4; break; }
                            case 5: { filterTime = ORBITERSMOOTH5; break; }
                            // Values up to 1000 scale by 7, and anything above is capped at 700.
                            // The else branch applies the same rule, and NaN takes that branch:
                            // both comparisons are false, so it comes back as 700.
                            default: { filterTime = filterTime <= 1000?filterTime * 7:10 * 70; break; }
                        }
                    }
                    else
                        filterTime = filterTime <= 1000 ? filterTime * 7 : 10 * 70;
                    break;

                case EnumsFilter.ProductType.HydroMix:
                case EnumsFilter.ProductType.HydroProbe:
                    // Same rounding as the Orbiter branch, but values are scaled by 15 under the
                    // same 700 cap, so 10 gives 150 while 1001 gives 700.
                    if (filterTime < 6)
                    {
                        switch (Convert.ToInt32(filterTime))
                        {
                            case 0: { filterTime = MIXSMOOTH0; break; }
                            case 1: { filterTime = MIXSMOOTH1; break; }
                            case 2: { filterTime = MIXSMOOTH2; break; }
                            case 3: { filterTime = MIXSMOOTH3; break; }
                            case 4: { filterTime = MIXSMOOTH4; break; }
                            case 5: { filterTime = MIXSMOOTH5; break; }
                            default: { filterTime = filterTime <= 1000 ? filterTime * 15 : 10 * 70; break; }
                        }
                    }
                    else
                        filterTime = filterTime <= 1000 ? filterTime * 15 : 10 * 70;
                    break;
            }
            return filterTime;
        }
    }
}

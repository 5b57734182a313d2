/*
 * Groups the filter option enums: SlewRate and ProductType are passed into FilterRawValues, which
 * uses them to look up slew limits and smoothing times.
 */
namespace SensorFiltering
{
  public class EnumsFilter
  {
    public EnumsFilter()
    {
      }

    public enum DSP
    {
      none,
      verylight,
      light,
      medium,
      heavy,
      veryHeavy,
    }

    public enum FilterTime
    {
      FIlter0,
      Filter10,
      Filter25,
      Filter50,
      Filter75,
      Filter100,
    }

    public enum MeasurementMode
    {
      FMode,
      AMode,
      VMode,
      EMode,
      IMode,
      AllModes,
    }

    public enum ProductType
    {
      HydroMix,
      HydroProbe,
      Orbiter,
      HydroTrac,
      eTraceMix,
    }

    public enum SlewRate
    {
      None,
      Light,
      Medium,
      Heavy,
    }

  }
}

using System;
using System.Linq;
using System.Runtime.Serialization;
using SensorClass;
using SensorCommunication.Contracts;
using System.Reflection;

namespace SensorCommunication.Contracts
{
    /// <summary>
    /// Only properties marked DataMember travel over the wire under this namespace; the predicate
    /// methods are local helpers.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class SensorConfiguration
    {
        /// <summary>
        /// Leaves every property at its type default, for subclasses such as HM08 that assign the
        /// values themselves.
        /// </summary>
        public SensorConfiguration()
        {
        }
        /// <summary>
        /// Copies by name rather than by type. A property added here is picked up automatically if
        /// Sensor has a property with the same name and an assignable type. A type mismatch makes
        /// SetValue throw an exception that this catch does not handle.
        /// </summary>
        public SensorConfiguration(Sensor SensorToSerialize)
        {
            // Lists only the public properties declared on SensorConfiguration, so properties
            // added in a derived class are never copied by this loop.
            PropertyInfo[] Pinfo = typeof(SensorConfiguration).GetProperties();
            foreach (PropertyInfo p in Pinfo)
            {
                try
                {
                    // If Sensor has no property with this name, GetProperty returns null and the
                    // GetValue call raises NullReferenceException, which sends control to the
                    // catch below.
                    object accessorObject = SensorToSerialize.GetType().GetProperty(p.Name).GetValue(SensorToSerialize, null);
                    this.GetType().GetProperty(p.Name).SetValue(this, accessorObject, null);
                }
                catch (NullReferenceException)
                {
                    // Falls back to assigning null, so a string property with no counterpart on
                    // Sensor ends up null.
                    this.GetType().GetProperty(p.Name).SetValue(this, null, null);    
                }
            }
        }
        /// <returns>True if the sensor is in the HS0102 configType family</returns>
        public bool IsHS0102()
        {
            // Membership is by explicit list, not by name prefix; eighteen configs return true.
            // HS0102AO is counted by IsHS0089 instead, and HS0102InlineMulti is not here even
            // though IsMultiMode accepts it.
            if (this.CustomConfigs == Sensor.SensorConfig.HS0102AnalogueOutputRawMoistureV3_0AllParamsSimple 
            || this.CustomConfigs == Sensor.SensorConfig.HS0102Multi 
            || this.CustomConfigs == Sensor.SensorConfig.HS0102RawMoisture      
            || this.CustomConfigs == Sensor.SensorConfig.HS0102MultiRaw 
            || this.CustomConfigs == Sensor.SensorConfig.HS0102Unscaled 
            || this.CustomConfigs == Sensor.SensorConfig.HS0102AnalogueOutputRawMoistureV3_0SimpleLC
            || this.CustomConfigs == Sensor.SensorConfig.HS0102AnalogueOutputRawMoistureV3_0SimpleRL
            || this.CustomConfigs == Sensor.SensorConfig.HS0102MultiRawSlave
            || this.CustomConfigs == Sensor.SensorConfig.HS0102MultiRawMaster
            || this.CustomConfigs == Sensor.SensorConfig.HS0102MultiSlave
            || this.CustomConfigs == Sensor.SensorConfig.HS0102MultiMaster
            || this.CustomConfigs == Sensor.SensorConfig.HS0102CVHA600
            || this.CustomConfigs == Sensor.SensorConfig.HS0102CVHA1000
            || this.CustomConfigs == Sensor.SensorConfig.HS0102CVHA2000
            || this.CustomConfigs == Sensor.SensorConfig.HS0102CVHADTS
            || this.CustomConfigs == Sensor.SensorConfig.HS0102CVHA1000_HS0105
            || this.CustomConfigs == Sensor.SensorConfig.HS0102CVHARAP600
            || this.CustomConfigs == Sensor.SensorConfig.HS0102CVHARAP1000)
            { return true; }
            return false;
        }

        /// <returns>True if the sensor is in the HS0089 configType family</returns>
        public bool IsHS0089()
        {
            // Seven configs qualify, including HS0102AO despite its HS0102 name.
            if (this.CustomConfigs == Sensor.SensorConfig.HS0089AO
                || this.CustomConfigs == Sensor.SensorConfig.HS0089Strains
                || this.CustomConfigs == Sensor.SensorConfig.HS0089Flow
                || this.CustomConfigs == Sensor.SensorConfig.HS0089ModeSelect
                || this.CustomConfigs == Sensor.SensorConfig.HS0089ModeSelectRaw
                || this.CustomConfigs == Sensor.SensorConfig.HS0102AO
                || this.CustomConfigs == Sensor.SensorConfig.HS0089FlowCharterComms)
            {
                return true;
            }
            return false;
        }

        /// <returns>True if the sensor can only output in a specific mode.</returns>
        public bool IsModeRestricted()
        {
            // Checks the same three configs as the static overload, so both lists must change
            // together.
            if (CustomConfigs == Sensor.SensorConfig.HS0089Flow
                || CustomConfigs == Sensor.SensorConfig.HS0102HydrobusFlow8
                || CustomConfigs == Sensor.SensorConfig.HS0102WeighScale)
            {
                return true;
            }
            return false;
        }

        /// <returns>True if the sensor can only output in a specific mode.</returns>
        static public bool IsModeRestricted(Sensor.SensorConfig ConfigurationType)
        {
            // Lets callers test a config value before any SensorConfiguration exists. It must
            // agree with the instance version for every config.
            if (ConfigurationType == Sensor.SensorConfig.HS0089Flow
                || ConfigurationType == Sensor.SensorConfig.HS0102HydrobusFlow8
                || ConfigurationType == Sensor.SensorConfig.HS0102WeighScale) 
            { return true; }
            return false;
        }

        /// <returns>True if the hydrostar is multimode capable</returns>
        public bool IsMultiMode()
        {
            // Fourteen configs qualify. HS0102InlineMulti is among them although IsHS0102 does not
            // list it.
            if (CustomConfigs == Sensor.SensorConfig.HS0102Multi 
                || CustomConfigs == Sensor.SensorConfig.HS0102MultiRaw 
                || CustomConfigs == Sensor.SensorConfig.HS0102InlineMulti
                || CustomConfigs == Sensor.SensorConfig.HS0102MultiRawSlave
                || CustomConfigs == Sensor.SensorConfig.HS0102MultiRawMaster
                || CustomConfigs == Sensor.SensorConfig.HS0102MultiSlave
                || CustomConfigs == Sensor.SensorConfig.HS0102MultiMaster
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHA600
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHA1000
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHA2000
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHADTS
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHARAP600
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHARAP1000
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHA1000_HS0105)
            {
                return true;
            }
            return false;
        }

        /// <returns>True if the hydrostar is multimode capable</returns>
        static public bool IsMultiMode(Sensor.SensorConfig ConfigurationType)
        {
            // Must match the instance IsMultiMode list entry for entry, or the two overloads will
            // answer differently for the same config.
            if (ConfigurationType == Sensor.SensorConfig.HS0102Multi 
                || ConfigurationType == Sensor.SensorConfig.HS0102MultiRaw 
                || ConfigurationType == Sensor.SensorConfig.HS0102InlineMulti
                || ConfigurationType == Sensor.SensorConfig.HS0102MultiRawSlave
                || ConfigurationType == Sensor.SensorConfig.HS0102MultiRawMaster
                || ConfigurationType == Sensor.SensorConfig.HS0102MultiSlave
                || ConfigurationType == Sensor.SensorConfig.HS0102MultiMaster
                || ConfigurationType == Sensor.SensorConfig.HS0102CVHA600
                || ConfigurationType == Sensor.SensorConfig.HS0102CVHA1000
                || ConfigurationType == Sensor.SensorConfig.HS0102CVHA2000
                || ConfigurationType == Sensor.SensorConfig.HS0102CVHADTS
                || ConfigurationType == Sensor.SensorConfig.HS0102CVHARAP600
                || ConfigurationType == Sensor.SensorConfig.HS0102CVHARAP1000
                || ConfigurationType == Sensor.SensorConfig.HS0102CVHA1000_HS0105)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors the static IsBrixOnly overload below, so keep both three-item lists the same.
        /// </summary>
        public bool IsBrixOnly()
        {
            if (this.CustomConfigs == Sensor.SensorConfig.HS0102BrixOnly
                || this.CustomConfigs == Sensor.SensorConfig.HS0089Mineral
                || this.CustomConfigs == Sensor.SensorConfig.HS0102Mineral) 
            { 
                return true; 
            }
            return false;
        }

        static public bool IsBrixOnly(Sensor.SensorConfig ConfigurationType)
        {
            if (ConfigurationType == Sensor.SensorConfig.HS0102BrixOnly
                || ConfigurationType == Sensor.SensorConfig.HS0089Mineral
                || ConfigurationType == Sensor.SensorConfig.HS0102Mineral)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true if a second analogue output exists.
        /// </summary>
        public bool HasAnalogueOutput2()
        {
            // Defaults to true and lists only exceptions, so any config not named here, including
            // new enum values, counts as having output 2. HS0102Mineral is an exception only when
            // FirmwareVersion contains HS0048. Because && short-circuits, FirmwareVersion is read
            // only for that config.
            if (CustomConfigs == Sensor.SensorConfig.HS0102WeighScale 
                || CustomConfigs == Sensor.SensorConfig.HS0102HydrobusFlow8
                || CustomConfigs == Sensor.SensorConfig.HS0102InlineMulti
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHA600 
                || CustomConfigs == Sensor.SensorConfig.HS0102CVHA1000
                || CustomConfigs == Sensor.SensorConfig.HS0102BrixOnly
                || (CustomConfigs == Sensor.SensorConfig.HS0102Mineral && FirmwareVersion.Contains("HS0048")) 
            )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True if input output two is available.
        /// </summary>
        public bool HasIO2()
        {
            // Like HasAnalogueOutput2, this is an exclusion list, so unlisted configs report IO2
            // as available. Unlike that method, it never looks at FirmwareVersion.
            if (CustomConfigs == Sensor.SensorConfig.HS0102WeighScale 
                || CustomConfigs == Sensor.SensorConfig.HS0102HydrobusFlow8
                || CustomConfigs == Sensor.SensorConfig.HS0102BrixOnly)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires a non-null FirmwareVersion, because Contains runs before the try. Example:
        /// "HS0102 v1.07.00" parses to 1.07 and returns false, while "HS0102 v1.12.00" gives 1.12
        /// and returns true.
        /// </summary>
        public bool HasModbus()
        {
            if (FirmwareVersion.Contains("HS0102"))
            {
                try
                {
                    // GetFirmwareVersionNumber returns 99 when the second word has no digit and
                    // 99.99 when parsing throws; both values pass this test.
                    if (GetFirmwareVersionNumber() >= 1.11)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;   
                }
            }
            else 
            {
                return false; 
            }
        }

        /// <summary>
        /// Returns a double representation of the firmware version in the ID
        /// @"^[HSDEC][A-Z0-9]{4}\s[vV]\d\.\d{2}\.\d{2}
        /// </summary>
        public double GetFirmwareVersionNumber()
        {
            // Stays 0 when FirmwareVersion has no second space-separated word, so "HS0102" alone
            // yields 0.
            double FwVersion = 0;
            try
            {

                // The separator is chosen once for the whole string: '.' if any dot appears
                // anywhere, otherwise ','. So "HS0102 v1,07,00" is split on commas.
                char decimalPoint;
                // The version comes from the second word only, so any words after it are ignored.
                // A double space makes the second word empty, which yields 99.
                string[] FirmwareIDs = FirmwareVersion.Split(' ');
                if (FirmwareVersion.Contains('.')) { decimalPoint = '.'; }
                else { decimalPoint = ','; }

                if (FirmwareIDs.Length > 1)
                {
                    int i = 0;
                    // Stops at the first digit so that a prefix such as 'v' or 'V' is skipped. If
                    // there is no digit, i ends equal to the word length.
                    for (i = 0; i < FirmwareIDs[1].Length; i++)
                    {
                        if (Char.IsDigit(FirmwareIDs[1][i]))
                        {
                            break;
                        }
                    }
                    if (i < FirmwareIDs[1].Length)
                    {
                        // Example "v1.07.00": starting at index 1, "1.07.00" splits into "1", "07"
                        // and "00".
                        string[] VersionNumbers = FirmwareIDs[1].Substring(i).Split(decimalPoint);
                        // n is the divisor and nOrder the running digit count. n starts at 1 so
                        // the first part is added whole.
                        double n = 1;
                        double nOrder = 0;
                        double NumberTest = 0;
                        foreach (string num in VersionNumbers)
                        {
                            // Parts that fail to parse are skipped without changing n or nOrder.
                            if (double.TryParse(num, out NumberTest))
                            {
                                // Digit count, not numeric value, sets the scale, so "1.07" gives
                                // 1.07 but "1.7" gives 1.7.
                                nOrder += num.Length;
                                // Raises the previous divisor to the total digit count so far. For
                                // "1.07.00", n goes 1, then 10^2 = 100, then 100^4 = 1e8, so a
                                // third part like "05" adds only 5e-8.
                                n = Math.Pow(n, nOrder);
                                FwVersion += NumberTest / n;
                                // n is still 1 only after the first parsed part, since 1 to any
                                // power is 1. Resetting to 10 and 0 sets up the divisor for the
                                // fractional parts.
                                if (n == 1)
                                {
                                    nOrder = 0;
                                    n = 10;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A second word with no digit, such as "HS0102 vX" or an empty word,
                        // reports 99.
                        FwVersion = 99;
                    }
                }
                return FwVersion;
            }
            catch
            {
                // Any exception, such as one from a null FirmwareVersion, returns 99.99 instead of
                // propagating.
                return 99.99;
            }
        }
        /// <summary>
        /// Alphanumeric ID of the sensor.
        /// </summary>
        [DataMember]
        public string ID { get; set; }
        /// <summary>
        /// The sensor's name from 0 to 30 Alphanumeric characters
        /// </summary>
        [DataMember]
        public string SensorName { get; set; }

        /// <summary>
        /// The firmware version as a string "HS0102 v1.07.00"
        /// </summary>
        [DataMember]
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// The sensor address
        /// </summary>
        [DataMember]
        public int SensorAddress { get; set; }

        [DataMember]
        public double CalibrationCoefficientA { get; set; }
        [DataMember]
        public double CalibrationCoefficientB { get; set; }
        [DataMember]
        public double CalibrationCoefficientC { get; set; }
        [DataMember]
        public double CalibrationSSD { get; set; }
        /// <summary>
        /// Five A/B/C coefficient triples follow, one per mode letter F, A, V, E and I. These are
        /// the same letters used by ModeAnalysisParameters.
        /// </summary>
        [DataMember]
        public double CalibrationCoefficientAModeF { get; set; }
        [DataMember]
        public double CalibrationCoefficientBModeF { get; set; }
        [DataMember]
        public double CalibrationCoefficientCModeF { get; set; }
        [DataMember]
        public double CalibrationCoefficientAModeA { get; set; }
        [DataMember]
        public double CalibrationCoefficientBModeA { get; set; }
        [DataMember]
        public double CalibrationCoefficientCModeA { get; set; }
        [DataMember]
        public double CalibrationCoefficientAModeV { get; set; }
        [DataMember]
        public double CalibrationCoefficientBModeV { get; set; }
        [DataMember]
        public double CalibrationCoefficientCModeV { get; set; }
        [DataMember]
        public double CalibrationCoefficientAModeE { get; set; }
        [DataMember]
        public double CalibrationCoefficientBModeE { get; set; }
        [DataMember]
        public double CalibrationCoefficientCModeE { get; set; }
        [DataMember]
        public double CalibrationCoefficientAModeI { get; set; }
        [DataMember]
        public double CalibrationCoefficientBModeI { get; set; 
        }
        [DataMember]
        public double CalibrationCoefficientCModeI { get; set; }
        /// <summary>
        /// Four Brix coefficients, A to D, kept separate from the moisture calibration sets above.
        /// </summary>
        [DataMember]
        public double BrixCoeffA { get; set; }
        [DataMember]
        public double BrixCoeffB { get; set; }
        [DataMember]
        public double BrixCoeffC { get; set; }
        [DataMember]
        public double BrixCoeffD { get; set; }


        [DataMember]
        public int ConfigOutputType { get; set; }
        [DataMember]
        public int ConfigOrbArmType { get; set; }
        [DataMember]
        public string OrbiterArmID { get; set; }
        [DataMember]
        public int ConfigOutputVariable { get; set; }
        [DataMember]
        public int ConfigOutput1VariableMode { get; set; }
        [DataMember]
        public int ConfigOutput2VariableMode { get; set; }
        [DataMember]
        public int ConfigOutput2Variable { get; set; }
        [DataMember]
        public double ConfigOutputLowMoisture { get; set; }
        [DataMember]
        public double ConfigOutputHighMoisture { get; set; }
        [DataMember]
        public int ConfigInputUse { get; set; }
        [DataMember]
        public int ConfigIO2Use { get; set; }
        
        [DataMember]
        public double FrequencyWaterCalibration { get; set; }
        [DataMember]
        public double FrequencyAirCalibration { get; set; }
        [DataMember]
        public double AmplitudeWaterCalibration { get; set; }
        [DataMember]
        public double AmplitudeAirCalibration { get; set; }
        [DataMember]
        public double ElectronicsTemperatureOffset { get; set; }
        [DataMember]
        public double ResonatorTemperatureOffset { get; set; }
        [DataMember]
        public double MaterialTemperatureOffset { get; set; }
        [DataMember]
        public double ElectronicsFrequencyCoefficient { get; set; }
        [DataMember]
        public double ResonatorFrequencyCoefficient { get; set; }
        [DataMember]
        public double MaterialFrequencyCoefficient { get; set; }
        [DataMember]
        public double ElectronicsAmplitudeCoefficient { get; set; }
        [DataMember]
        public double ResonatorAmplitudeCoefficient { get; set; }
        [DataMember]
        public double MaterialAmplitudeCoefficient { get; set; }
        [DataMember]
        public double MinimumTemperature { get; set; }
        [DataMember]
        public double MaximumTemperature { get; set; }
        [DataMember]
        public int AverageHoldDelay { get; set; }
        [DataMember]
        public int SmoothingTime { get; set; }
        [DataMember]
        public string MixerMask { get; set; }
        [DataMember]
        public int PositiveSlew { get; set; }
        [DataMember]
        public int NegativeSlew { get; set; }
        [DataMember]
        public int DSPType { get; set; }
        [DataMember]
        public double AutotrackTime { get; set; }
        [DataMember]
        public double AutotrackDeviationThreshold { get; set; }
        [DataMember]
        public double AverageIncludeLow { get; set; }
        [DataMember]
        public double AverageIncludeHigh { get; set; }
        [DataMember]
        public int ConfigAveragingMode { get; set; }
        [DataMember]
        public double UnscaledIncludeLow { get; set; }
        [DataMember]
        public double UnscaledIncludeHigh { get; set; }
        [DataMember]
        public int UnscaledType { get; set; }
        [DataMember]
        public int UnscaledType2 { get; set; }
        [DataMember]
        public int ConfigHydroLabMeasurementTime { get; set; }
        [DataMember]
        public double ConfigMaterialTempLowAlarm { get; set; }
        [DataMember]
        public double ConfigMaterialTempHighAlarm { get; set; }
        [DataMember]
        public double FilterInclude { get; set; }
        [DataMember]
        public int FilterSeedPoint { get; set; }
        [DataMember]
        public string ConfigCalibrationName { get; set; }
        [DataMember]
        public int ConfigCalibrationType { get; set; }
        [DataMember]
        public int ConfigCalibrationRules { get; set; }
        [DataMember]
        public Guid CurrentCalibrationInUse { get; set; }
        [DataMember]
        public string AlarmMode { get; set; }
        [DataMember]
        public int ConfigSecondaryProtocol { get; set; }
        [DataMember]
        public int ConfigSecondaryProtocolBaudRate { get; set; }
        [DataMember]
        public int ConfigSecondaryProtocolParity { get; set; }
        [DataMember]
        public int ConfigSecondaryProtocolAddress { get; set; }
        /// <summary>
        /// The custom config type.
        /// </summary>
        [DataMember]
        public Sensor.SensorConfig CustomConfigs { get; set; }
        /// <summary>
        /// Held as an int rather than an enum; HM08 stores a cast ProductTypes value here.
        /// </summary>
        [DataMember]
        public int ProductType { get; set; }

        /// <summary>
        /// Joins SensorAddress and SensorName with a colon: 16 and "Demo Sensor" give "16:Demo
        /// Sensor", and a null SensorName gives "16:".
        /// </summary>
        public override string ToString()
        {
            return SensorAddress +":"+this.SensorName;
        }
    }
}

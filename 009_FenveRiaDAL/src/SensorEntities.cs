/*
 * Entity holding one sensor's full stored configuration, its site link and its two calibration
 * collections. SensorRepository copies values by reflection between this class and
 * SensorCommunication.Contracts.SensorConfiguration, matching properties by name. Renaming,
 * removing or retyping a property here therefore changes or breaks that copy in both directions.
 * Non-nullable columns read as zero in a new instance until a value is copied in. The class is
 * partial.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.DAL
{
   
    public partial class SensorEntities
    {
        /// <summary>
        /// Both calibration collections start as empty HashSets, so calibrations can be added to a
        /// new sensor without a null check.
        /// </summary>
        public SensorEntities()
        {
            this.CalibrationEntities = new HashSet<CalibrationEntities>();
            this.SensorCalibrationEntities = new HashSet<SensorCalibrationEntities>();
        }
    
        /// <summary>
        /// ID is the Guid database key, which SensorRepository creates with Guid.NewGuid. SensorID
        /// further down is the string identity that SensorRepository searches by and fills from the
        /// configuration object's ID.
        /// </summary>
        public System.Guid ID { get; set; }
        public string SensorName { get; set; }
        /// <summary>
        /// SiteID is set from the caller's argument on every create and update in SensorRepository,
        /// and it links to SiteEntities.
        /// </summary>
        public System.Guid SiteID { get; set; }
        /// <summary>
        /// These plain double and int columns default to 0 in a new entity. The reflective copy
        /// overwrites one only when the source value is non-null, so a null source leaves 0, or the
        /// stored value on update.
        /// </summary>
        public double CalibrationCoefficientA { get; set; }
        public double CalibrationCoefficientB { get; set; }
        public double CalibrationCoefficientC { get; set; }
        public double CalibrationSSD { get; set; }
        public int ConfigOutputType { get; set; }
        public int ConfigOutputVariable { get; set; }
        public int ConfigOutput2Variable { get; set; }
        public double ConfigOutputLowMoisture { get; set; }
        public double ConfigOutputHighMoisture { get; set; }
        public double AverageIncludeLow { get; set; }
        public double AverageIncludeHigh { get; set; }
        public int AverageHoldDelay { get; set; }
        public int ConfigInputUse { get; set; }
        public int ConfigIO2Use { get; set; }
        public int PositiveSlew { get; set; }
        public int NegativeSlew { get; set; }
        public int DSPType { get; set; }
        public int SmoothingTime { get; set; }
        public double FrequencyAirCalibration { get; set; }
        public double AmplitudeAirCalibration { get; set; }
        public double FrequencyWaterCalibration { get; set; }
        public double AmplitudeWaterCalibration { get; set; }
        public int UnscaledType { get; set; }
        public int UnscaledType2 { get; set; }
        public double MaterialFrequency { get; set; }
        public double MaterialAmplitude { get; set; }
        public double ElectronicsTemperatureOffset { get; set; }
        public double ResonatorTemperatureOffset { get; set; }
        public double MaterialTemperatureOffset { get; set; }
        /// <summary>
        /// The reflective copy skips the source ID, and SensorRepository then assigns this string
        /// from ConfigurationObject.ID explicitly.
        /// </summary>
        public string SensorID { get; set; }
        public double BrixCoeffA { get; set; }
        public double BrixCoeffB { get; set; }
        public double BrixCoeffC { get; set; }
        public double BrixCoeffD { get; set; }
        public int ConfigOrbArmType { get; set; }
        public double ElectronicsFrequencyCoefficient { get; set; }
        public double MaterialFrequencyCoefficient { get; set; }
        public double ElectronicsAmplitudeCoefficient { get; set; }
        public double ResonatorAmplitudeCoefficient { get; set; }
        public double MaterialAmplitudeCoefficient { get; set; }
        public double MinimumTemperature { get; set; }
        public double MaximumTemperature { get; set; }
        public string MixerMask { get; set; }
        public double AutotrackTime { get; set; }
        public double AutotrackDeviationThreshold { get; set; }
        public double UnscaledIncludeLow { get; set; }
        public double UnscaledIncludeHigh { get; set; }
        public int ConfigHydroLabMeasurementTime { get; set; }
        /// <summary>
        /// Stored as int. SensorRepository converts the incoming CustomConfigs with
        /// Convert.ToInt32, where null becomes 0, and casts it back to
        /// SensorClass.Sensor.SensorConfig when it builds a configuration object.
        /// </summary>
        public int CustomConfigs { get; set; }
        public double ResonatorFrequencyCoefficient { get; set; }
        public string FirmwareVersion { get; set; }
        public int ProductType { get; set; }
        public int SensorAddress { get; set; }
        /// <summary>
        /// In the nullable settings, null means no stored value; a null in the incoming
        /// configuration is skipped, so the existing value stays.
        /// </summary>
        public Nullable<double> ConfigMaterialTempLowAlarm { get; set; }
        public Nullable<double> ConfigMaterialTempHighAlarm { get; set; }
        public Nullable<int> ConfigAveragingMode { get; set; }
        /// <summary>
        /// The per-mode coefficients are plain doubles here and so default to 0, whereas the
        /// calibration entities keep their per-mode values nullable.
        /// </summary>
        public double CalibrationCoefficientAModeF { get; set; }
        public double CalibrationCoefficientAModeA { get; set; }
        public double CalibrationCoefficientAModeV { get; set; }
        public double CalibrationCoefficientAModeE { get; set; }
        public double CalibrationCoefficientAModeI { get; set; }
        public double CalibrationCoefficientBModeF { get; set; }
        public double CalibrationCoefficientBModeA { get; set; }
        public double CalibrationCoefficientBModeV { get; set; }
        public double CalibrationCoefficientBModeE { get; set; }
        public double CalibrationCoefficientBModeI { get; set; }
        public double CalibrationCoefficientCModeF { get; set; }
        public double CalibrationCoefficientCModeA { get; set; }
        public double CalibrationCoefficientCModeV { get; set; }
        public double CalibrationCoefficientCModeE { get; set; }
        public double CalibrationCoefficientCModeI { get; set; }
        public double CalibrationCoefficientSSDModeF { get; set; }
        public double CalibrationCoefficientSSDModeA { get; set; }
        public double CalibrationCoefficientSSDModeV { get; set; }
        public double CalibrationCoefficientSSDModeE { get; set; }
        public double CalibrationCoefficientSSDModeI { get; set; }
        /// <summary>
        /// This nullable Guid has no navigation property declared in this class.
        /// </summary>
        public Nullable<System.Guid> CurrentCalibrationInUse { get; set; }
        public string ConfigCalibrationName { get; set; }
        public Nullable<int> ConfigOutput1VariableMode { get; set; }
        public Nullable<int> ConfigOutput2VariableMode { get; set; }
        public Nullable<double> FilterInclude { get; set; }
        public Nullable<int> ConfigCalibrationType { get; set; }
        public string OrbiterArmID { get; set; }
        public Nullable<int> ConfigCalibrationRules { get; set; }
        public string AlarmMode { get; set; }
        public Nullable<int> ConfigSecondaryProtocol { get; set; }
        public Nullable<int> ConfigSecondaryProtocolBaudRate { get; set; }
        public Nullable<int> ConfigSecondaryProtocolParity { get; set; }
        public Nullable<int> ConfigSecondaryProtocolAddress { get; set; }
        public Nullable<int> FilterSeedPoint { get; set; }
        
        /// <summary>
        /// The calibration collections start empty from the constructor, and SiteEntities is the
        /// owning site whose key matches SiteID.
        /// </summary>
        public virtual ICollection<CalibrationEntities> CalibrationEntities { get; set; }
        public virtual ICollection<SensorCalibrationEntities> SensorCalibrationEntities { get; set; }
        public virtual SiteEntities SiteEntities { get; set; }
    }
}

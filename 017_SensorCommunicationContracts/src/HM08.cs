/*
 * Supplies a fixed demo sensor configuration. Its parameterless constructor assigns set values to
 * most SensorConfiguration properties, so the object can be used or serialized without reading a
 * real sensor. Its CustomConfigs value and firmware string feed the base class checks such as
 * IsMultiMode and HasModbus. Properties it never assigns, such as OrbiterArmID, AlarmMode,
 * FilterSeedPoint and the secondary protocol settings, stay at their type defaults.
 */
using SensorCommunication.Contracts;

namespace SensorCommunication.Contracts
{
    public class HM08 : SensorConfiguration
    {
        public HM08()
        {
            this.ID = "DEMO";
            this.SensorName = "Demo Sensor";
            // GetFirmwareVersionNumber parses this to 0, because the parts 0, 00 and 00 each add
            // 0. That is below 1.11, so HasModbus returns false for this object even though the
            // string contains HS0102.
            this.FirmwareVersion = "HS0102 v0.00.00";
            // With the name below, ToString on this object yields "16:Demo Sensor".
            this.SensorAddress = 16;
            this.CalibrationCoefficientA = 0;
            this.CalibrationCoefficientB = 0;
            this.CalibrationCoefficientC = 0;
            this.CalibrationSSD = 0;
            this.CalibrationCoefficientAModeF = 0;
            this.CalibrationCoefficientBModeF = 0;
            this.CalibrationCoefficientCModeF = 0;
            this.CalibrationCoefficientAModeA = 0;
            this.CalibrationCoefficientBModeA = 0;
            this.CalibrationCoefficientCModeA = 0;
            this.CalibrationCoefficientAModeV = 0;
            this.CalibrationCoefficientBModeV = 0;
            this.CalibrationCoefficientCModeV = 0;
            this.CalibrationCoefficientAModeE = 0;
            this.CalibrationCoefficientBModeE = 0;
            this.CalibrationCoefficientCModeE = 0;
            this.CalibrationCoefficientAModeI = 0;
            this.CalibrationCoefficientBModeI = 0;
            this.CalibrationCoefficientCModeI = 0;
            this.BrixCoeffA = 0;
            this.BrixCoeffB = 0;
            this.BrixCoeffC = 0;
            this.BrixCoeffD = 0;
            this.ConfigOutputType = 1;
            this.ConfigOrbArmType = 0;
            this.ConfigOutputVariable = 4;
            this.ConfigOutput1VariableMode = 0;
            this.ConfigOutput2Variable = 9;
            this.ConfigOutput2VariableMode = 0;
            this.ConfigOutputLowMoisture = 0;
            this.ConfigOutputHighMoisture = 20;
            this.ConfigInputUse = 2;
            this.ConfigIO2Use = 0;
            this.FrequencyWaterCalibration = 771.61;
            this.FrequencyAirCalibration = 796.82;
            this.AmplitudeWaterCalibration = 1827.8;
            this.AmplitudeAirCalibration = 3248.5;
            this.ElectronicsTemperatureOffset = 0;
            this.ResonatorTemperatureOffset = 0;
            this.MaterialTemperatureOffset = 0;
            this.ElectronicsFrequencyCoefficient = 0;
            this.ResonatorFrequencyCoefficient = 0.0155;
            this.MaterialFrequencyCoefficient = 0;
            this.ElectronicsAmplitudeCoefficient = 0;
            this.ResonatorAmplitudeCoefficient = 0.4575;
            this.MaterialAmplitudeCoefficient = 0;
            this.MinimumTemperature = 0;
            this.MaximumTemperature = 60;
            this.AverageHoldDelay = 0;
            this.SmoothingTime = 4;
            // Builds a string of 100 '1' characters by padding the seed "1" on the right with '1'
            // up to a total length of 100.
            this.MixerMask = "1".PadRight(100, '1');
            this.PositiveSlew = 1;
            this.NegativeSlew = 1;
            this.DSPType = 0;
            this.AutotrackTime = 0;
            this.AutotrackDeviationThreshold = 0;
            this.AverageIncludeLow = 0;
            this.AverageIncludeHigh = 100;
            this.ConfigAveragingMode = 0;
            this.UnscaledIncludeLow = 0;
            this.UnscaledIncludeHigh = 100;
            this.UnscaledType = 0;
            this.UnscaledType2 = 2;
            this.ConfigHydroLabMeasurementTime = 0;
            this.ConfigMaterialTempLowAlarm = 0;
            this.ConfigMaterialTempHighAlarm = 40;
            this.FilterInclude = -5;
            this.ConfigCalibrationName = "";
            this.ConfigCalibrationType = 0;
            this.ConfigCalibrationRules = 0;
            // HS0102Multi is on both the IsHS0102 and IsMultiMode lists and on neither the
            // HasAnalogueOutput2 nor the HasIO2 exclusion list, so all four checks return true
            // here.
            this.CustomConfigs = SensorClass.Sensor.SensorConfig.HS0102Multi;
            // Stored as the integer value of the HS0103 product type. It is set independently of
            // the HS0102Multi config above.
            this.ProductType = (int)SensorClass.Sensor.ProductTypes.HS0103;
        }
    }
}

using MVVMFramework;
using SensorCommunication.Contracts;

namespace FenveRia.ViewModels
{
    /// <summary>
    /// Output variable codes of a sensor, as ConfigOutputVariable numbers them.
    /// </summary>
    public enum OPConfigVariable
    {
        Raw_1 = ConfigOutputVariable.RawMoisture,
        Filter_1 = ConfigOutputVariable.FilteredMoisture,
        Average_1 = ConfigOutputVariable.AverageMoisture,
        Raw_2 = ConfigOutputVariable.RawUnscaled,
        Filter_2 = ConfigOutputVariable.FilteredUnscaled,
        Average_2 = ConfigOutputVariable.AverageUnscaled,
        Rem_2 = ConfigOutputVariable.RemoteValue,
        Brix = ConfigOutputVariable.Brix,
        Microstrain = ConfigOutputVariable.Strain,
        Temperature = ConfigOutputVariable.MaterialTemperature,
        Raw2 = ConfigOutputVariable.RawUnscaled2,
        Filter2 = ConfigOutputVariable.FilteredUnscaled2
    }

    /// <summary>
    /// Reset cause byte of a sensor, as ResetCause numbers it.
    /// </summary>
    public enum ResetCause_Byte
    {
        Normal = ResetCause.NormalStartUp,
        LowSupplyVolt = ResetCause.LowSupplyVoltage,
        IllegalMemAccess = ResetCause.IllegalMemoryAccess,
        RamParityError = ResetCause.RAMParityError,
        WatchDogTimeOut = ResetCause.WatchDogTimeOut,
        IllegalInstruction = ResetCause.IllegalInstructionEncountered
    }

    /// <summary>
    /// Average hold delay settings, named as their resource keys.
    /// </summary>
    public enum ConfigAverageHoldDelayType
    {
        ConfigAverageHoldDelay_ZeroSecond = ConfigAverageHoldDelay.ZeroSecond,
        ConfigAverageHoldDelay_HalfSecond = ConfigAverageHoldDelay.HalfSecond,
        ConfigAverageHoldDelay_OneSecond = ConfigAverageHoldDelay.OneSecond,
        ConfigAverageHoldDelay_OneAndHalfSecond = ConfigAverageHoldDelay.OneAndHalfSecond,
        ConfigAverageHoldDelay_TwoSecond = ConfigAverageHoldDelay.TwoSecond,
        ConfigAverageHoldDelay_FiveSecond = ConfigAverageHoldDelay.FiveSecond,
        ConfigAverageHoldDelay_TenSecond = ConfigAverageHoldDelay.TenSecond,
        ConfigAverageHoldDelay_TwentySecond = ConfigAverageHoldDelay.TwentySecond
    }

    /// <summary>
    /// Averaging modes, named as their resource keys.
    /// </summary>
    public enum ConfigAveragingModeType
    {
        ConfigAveragingMode_Raw = ConfigAveragingMode.Raw,
        ConfigAveragingMode_Filtered = ConfigAveragingMode.Filtered
    }

    /// <summary>
    /// Measurement mode letters, as a sensor's UnscaledType numbers them.
    /// </summary>
    public enum OpMode
    {
        F = ConfigUnscaledType.UnscaledStandard,
        A = ConfigUnscaledType.UnscaledA,
        V = ConfigUnscaledType.UnscaledV,
        E = ConfigUnscaledType.UnscaledE,
        I = ConfigUnscaledType.UnscaledI
    }

    /// <summary>
    /// Level of digital input 1, as the sensor reports it: 1 = High, 0 = Low.
    /// </summary>
    public enum DigitalInputState
    {
        Low = 0,
        High = 1
    }

    /// <summary>
    /// Level of digital IO 2, as the sensor reads and writes it: 1 = High, 0 = Low.
    /// </summary>
    public enum DigitalIOInputState
    {
        Low = 0,
        High = 1
    }

    /// <summary>
    /// Calibration tables of a sensor; the customer's calibration is table 0.
    /// </summary>
    public enum SensorCalibrationType
    {
        CustomerCalibration = 0
    }

    /// <summary>
    /// The access level of a user who has not logged on.
    /// </summary>
    public static class AccessLevelState
    {
        public const AccessLevel PUBLIC = AccessLevel.None;
    }

    /// <summary>
    /// The access level of an administrator.
    /// </summary>
    public static class FenveRiaUserAccess
    {
        public const AccessLevel Admin = AccessLevel.Admin;
    }
}

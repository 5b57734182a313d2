using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Name = "CommonLiveParameterType")]
    public enum CommonLiveParameterType
    {
        /// <summary>
        /// Members have no explicit values, so each number is its position: RawMoistureModeF is 0,
        /// RawMoistureModeI is 4, AverageMoistureModeF is 10, ElectronicsTemperature is 40 and None
        /// is 45. Inserting or moving a member shifts every later number, which matters wherever
        /// the enum is cast to or from int.
        /// </summary>
        [EnumMember] RawMoistureModeF,
        [EnumMember] RawMoistureModeA,
        [EnumMember] RawMoistureModeV,
        [EnumMember] RawMoistureModeE,
        [EnumMember] RawMoistureModeI,
        [EnumMember] FilteredMoistureModeF,
        [EnumMember] FilteredMoistureModeA,
        [EnumMember] FilteredMoistureModeV,
        [EnumMember] FilteredMoistureModeE,
        [EnumMember] FilteredMoistureModeI,
        [EnumMember] AverageMoistureModeF,
        [EnumMember] AverageMoistureModeA,
        [EnumMember] AverageMoistureModeV,
        [EnumMember] AverageMoistureModeE,
        [EnumMember] AverageMoistureModeI,
        [EnumMember] RawUnscaledModeF,
        [EnumMember] RawUnscaledModeA,
        [EnumMember] RawUnscaledModeV,
        [EnumMember] RawUnscaledModeE,
        [EnumMember] RawUnscaledModeI,
        [EnumMember] FilteredUnscaledModeF,
        [EnumMember] FilteredUnscaledModeA,
        [EnumMember] FilteredUnscaledModeV,
        [EnumMember] FilteredUnscaledModeE,
        [EnumMember] FilteredUnscaledModeI,
        [EnumMember] AverageUnscaledModeF,
        [EnumMember] AverageUnscaledModeA,
        [EnumMember] AverageUnscaledModeV,
        [EnumMember] AverageUnscaledModeE,
        [EnumMember] AverageUnscaledModeI,
        [EnumMember] AutoTrackValueModeF,
        [EnumMember] AutoTrackValueModeA,
        [EnumMember] AutoTrackValueModeV,
        [EnumMember] AutoTrackValueModeE,
        [EnumMember] AutoTrackValueModeI,
        [EnumMember] AutoTrackDeviationModeF,
        [EnumMember] AutoTrackDeviationModeA,
        [EnumMember] AutoTrackDeviationModeV,
        [EnumMember] AutoTrackDeviationModeE,
        [EnumMember] AutoTrackDeviationModeI,
        [EnumMember] ElectronicsTemperature,
        [EnumMember] ResonatorTemperature,
        [EnumMember] MaterialTemperature,
        [EnumMember] FilteredBrix,
        [EnumMember] AveragingStatus,
        [EnumMember] None
    }
}

/*
 * Holds averaging, filtering and measurement time settings as enums.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    /// <summary>
    /// The contract name differs from the type name and is what clients see, so it must stay as
    /// written. Values are positions, not seconds: FiveSecond is 5 but TenSecond is 6.
    /// </summary>
    [DataContract(Name = "ConfigAverageHoldDeley")]
    public enum ConfigAverageHoldDelay
    {
        [EnumMember] ZeroSecond,
        [EnumMember] HalfSecond,
        [EnumMember] OneSecond,
        [EnumMember] OneAndHalfSecond,
        [EnumMember] TwoSecond,
        [EnumMember] FiveSecond,
        [EnumMember] TenSecond,
        [EnumMember] TwentySecond
    }

    [DataContract(Name = "ConfigAveragingMode")]
    public enum ConfigAveragingMode
    {
        [EnumMember]
        Raw,
        [EnumMember]
        Filtered
    }

    public enum ConfigFilteringTime
    {
        [EnumMember]
        ZeroSecond,
        [EnumMember]
        OneSecond,
        [EnumMember]
        TwoAndHalfSecond,
        [EnumMember]
        FiveSecond,
        [EnumMember]
        SevenAndHalfSecond,
        [EnumMember]
        TenSecond,
        /// <summary>
        /// Any sits at -99, outside the 0 to 5 range of the timed members.
        /// </summary>
        [EnumMember]
        Any = -99
    }

    public enum ConfigHydroLabMeasurementTime
    {
        /// <summary>
        /// Here each value equals its seconds, with 0 for Unused.
        /// </summary>
        [EnumMember]
        Unused = 0,
        [EnumMember]
        TenSecond = 10,
        [EnumMember]
        TwentySecond = 20,
        [EnumMember]
        ThirtySecond = 30,
        [EnumMember]
        FourtySecond = 40,
        [EnumMember]
        FiftySecond = 50,
        [EnumMember]
        SixtySecond = 60
    }
}

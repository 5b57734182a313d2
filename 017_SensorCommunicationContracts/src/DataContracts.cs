using SensorClass;
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    /// <summary>
    /// Each value other than NormalStartUp is a single bit: 0x01, 0x02, 0x04, 0x10 and 0x80. A
    /// combined value has no EnumMember, so it cannot be serialized.
    /// </summary>
    [DataContract(Name = "ResetCause")]
    public enum ResetCause
    {
        [EnumMember]
        NormalStartUp = 0x00,
        [EnumMember]
        LowSupplyVoltage = 0x01,
        [EnumMember]
        IllegalMemoryAccess = 0x02,
        [EnumMember]
        RAMParityError = 0x04,
        [EnumMember]
        WatchDogTimeOut = 0x10,
        [EnumMember]
        IllegalInstructionEncountered = 0x80,
    }

    /// <summary>
    /// The numbers are wire values. Only listed members serialize, so a value the sensor reports
    /// that is missing here cannot cross the service.
    /// </summary>
    [DataContract(Name = "ProductType")]
    public enum ProductType
    {
        [EnumMember]
        Undefined = 0x00,
        [EnumMember]
        Orbiter = 0x10,
        [EnumMember]
        HydroTrac = 0x20,
        [EnumMember]
        HydroProbeSE = 0x28,
        [EnumMember]
        HydroProbeBX = 0x29,
        [EnumMember]
        HydroMix = 0x40,
        /// <summary>
        /// 0x044 is written with a leading zero but equals 0x44, which is 68.
        /// </summary>
        [EnumMember]
        HydroMixATEX = 0x044,
        [EnumMember]
        HydroMixXT = 0x48,
        [EnumMember]
        HydroMixXTFS = 0x4A,
        [EnumMember]
        HydroMixXTATEX = 0x04C,
        [EnumMember]
        HydroMixXTATEXFS = 0x04E,
        [EnumMember]
        HydroLab = 0x80,
        [EnumMember]
        HydroProbe = 0x100,
        [EnumMember]
        CommandMoistureProbe = 0x103,
        [EnumMember]
        HydroProbeATEX = 0x104,
        [EnumMember]
        HydroProbeXT = 0x108,
        [EnumMember]
        HydroProbeHT = 0x201,
        [EnumMember]
        HydroMixHT = 0x202,
        [EnumMember]
        HydroMixHTFS = 0x204,
        [EnumMember]
        HydroMixHTEX = 0x206,
        [EnumMember]
        HydroMixHTEXFS = 0x208,
        [EnumMember]
        eTraceMix = 0x400,
    }


    /// <summary>
    /// These values match ProductType: 16 = 0x10, 32 = 0x20, 40 = 0x28, 64 = 0x40 and 128 = 0x80.
    /// Keep the two enums in step.
    /// </summary>
    public enum ConfigSensorType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Orbiter = 16,
        [EnumMember]
        Hydrotrac = 32,
        [EnumMember]
        HydroProbeSE = 40,
        [EnumMember]
        HydroMix = 64,
        [EnumMember]
        HydroLab = 128,
    }

    /// <summary>
    /// ORBA2 variants sit in one block, from 32 to 35. ORBA1 sits alone at 16.
    /// </summary>
    public enum ConfigOrbiterArmType
    {
        [EnumMember]
        Undefined = 0,
        [EnumMember]
        ORBA1 = 16,
        [EnumMember]
        ORBA2560 = 32,
        [EnumMember]
        ORBA2700 = 33,
        [EnumMember]
        ORBA21200 = 34,
        [EnumMember]
        ORBA21420 = 35
    }

    [DataContract(Name = "ConfigMeasurementMode")]
    public enum ConfigMeasurementMode
    {
        [EnumMember]
        ModeF = 0,
        [EnumMember]
        ModeA = 1,
        [EnumMember]
        ModeV = 2,
        [EnumMember]
        ModeE = 3,
        [EnumMember]
        ModeI = 4
    }

    /// <summary>
    /// Numbers 1 to 4 line up with ConfigMeasurementMode A, V, E and I.
    /// </summary>
    public enum ConfigUnscaledType
    {
        [EnumMember]
        UnscaledStandard = 0,
        [EnumMember]
        UnscaledA = 1,
        [EnumMember]
        UnscaledV = 2,
        [EnumMember]
        UnscaledE = 3,
        [EnumMember]
        UnscaledI = 4
    }

    public enum ConfigSlew  //0=None,1=Light,2=Medium,3=Heavy
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Light = 1,
        [EnumMember]
        Medium = 2,
        [EnumMember]
        Heavy = 3
    }

    [DataContract(Name = "ConfigOutputType")]
    public enum ConfigOutputType
    {
        [EnumMember]
        FourToTwentymA = 0,
        [EnumMember]
        ZeroToTwenty = 1,
        [EnumMember]
        CompatibilityMode = 2
    }

    [DataContract(Name = "ConfigOutputVariable")]
    public enum ConfigOutputVariable
    {
        [EnumMember]
        RawMoisture = 0,
        [EnumMember]
        FilteredMoisture = 1,
        [EnumMember]
        AverageMoisture = 2,
        [EnumMember]
        RawUnscaled = 3,
        [EnumMember]
        FilteredUnscaled = 4,
        [EnumMember]
        AverageUnscaled = 5,
        [EnumMember]
        RemoteValue = 6,
        [EnumMember]
        Brix = 7,
        [EnumMember]
        Strain = 8,
        [EnumMember]
        MaterialTemperature = 9,
        [EnumMember]
        RawUnscaled2 = 10,
        [EnumMember]
        FilteredUnscaled2 = 11,
    }

    /// <summary>
    /// -99 marks NotSupported, apart from the 0 to 5 strength range.
    /// </summary>
    public enum DSPType
    {
        [EnumMember]
        NotSupported = -99,
        [EnumMember]
        Unused = 0,
        [EnumMember]
        VeryLight = 1,
        [EnumMember]
        Light = 2,
        [EnumMember]
        Medium = 3,
        [EnumMember]
        Heavy = 4,
        [EnumMember]
        VeryHeavy = 5,
        // Same as Unused; not a member of the data contract.
        None = Unused
    }



    public enum DiagResonatorGraphType
    {
        [EnumMember]
        Wide = 0,
        [EnumMember]
        Medium = 1,
        [EnumMember]
        Narrow = 2,
        [EnumMember]
        Reference = 3,
        [EnumMember]
        MediumHiRes = 4
    }

    /// <summary>
    /// Each reset code is the fast trend code plus an offset. 80 to 85 map to 100 to 105, while 96
    /// and 97 map to 117 and 118. Slow resets use 106 to 111 and have no read code here.
    /// </summary>
    [DataContract(Name = "TrendType")]
    public enum TrendType
    {
        [EnumMember]
        FastTrendRawUS = 80,
        [EnumMember]
        FastTrendRawMoisture = 81,
        [EnumMember]
        FastTrendFilteredUS = 82,
        [EnumMember]
        FastTrendFilteredMoisture = 83,
        [EnumMember]
        FastTrendAverageUS = 84,
        [EnumMember]
        FastTrendAverageMoisture = 85,

        /// <summary>
        /// 95 stands outside both numbered blocks.
        /// </summary>
        [EnumMember]
        MixerTrendRawMoisture = 95,

        [EnumMember]
        FastTrendRawUnscaled2 = 96,
        [EnumMember]
        FastTrendFilteredUnscaled2 = 97,

        [EnumMember]
        ResetFastTrendRawUnscaled = 100,
        [EnumMember]
        ResetFastTrendRawMoisture = 101,
        [EnumMember]
        ResetFastTrendSmoothUnscaled = 102,
        [EnumMember]
        ResetFastTrendFilteredMoisture = 103,
        [EnumMember]
        ResetFastTrendAverageUnscaled = 104,
        [EnumMember]
        ResetFastTrendAverageMoisture = 105,
        [EnumMember]
        ResetSlowTrendRawUnscaled = 106,
        [EnumMember]
        ResetSlowTrendRawMoisture = 107,
        [EnumMember]
        ResetSlowTrendFilteredUnscaled = 108,
        [EnumMember]
        ResetSlowTrendFilteredMoisture = 109,
        [EnumMember]
        ResetSlowTrendAverageUnscaled = 110,
        [EnumMember]
        ResetSlowTrendAverageMoisture = 111,
        [EnumMember]
        ResetFastTrendRawUnscaled2 = 117,
        [EnumMember]
        ResetFastTrendFilteredUnscaled2 = 118,
    }

    /// <summary>
    /// The values are codes for the sensor, not flags, so only one usage applies at a time.
    /// </summary>
    public enum DigitalInputUsage
    {
        [EnumMember]
        Unused = 0,

        [EnumMember]
        AverageHoldDelay = 1,

        [EnumMember]
        MoistureTemperature = 2,

        [EnumMember]
        MixerSync = 3,

        [EnumMember]
        MeasureStart = 4,
    }

    /// <summary>
    /// Numbered apart from DigitalInputUsage: MoistureTemperature is 1 here but 2 there.
    /// </summary>
    public enum IO2Usage
    {
        [EnumMember]
        Unused = 0,

        [EnumMember]
        MoistureTemperature = 1,

        [EnumMember]
        BinEmpty = 2,

        [EnumMember]
        DataInvalid = 3,

        [EnumMember]
        ProbeOK = 4,

        [EnumMember]
        VibratorControl = 5,

        [EnumMember]
        MaterialTemperatureAlarm = 6,

        [EnumMember]
        AutoTrackStable = 7,

        [EnumMember]
        CalibrationOutOfRange = 8
    }

    /// <summary>
    /// 0 and 1 select the output level. 2 turns the pin into an input.
    /// </summary>
    public enum DigitalIOType
    {
        [EnumMember]
        DigitalOutputOff = 0,
        [EnumMember]
        DigitalOutputOn = 1,
        [EnumMember]
        DigitalInput = 2
    }
}

namespace FenveRia.ServiceManagerService.SensorNetworkConnectionRef {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Sensor.HS_STATUS", Namespace="http://schemas.datacontract.org/2004/07/SensorClass")]
    public enum SensorHS_STATUS : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_SUCCESS = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_FAIL = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_BUSY = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoError = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_RT_STATUS_NOTCALIB = 4,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Sensor.LiveDataType", Namespace="http://schemas.datacontract.org/2004/07/SensorClass")]
    public enum SensorLiveDataType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RawMoisture = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FilteredMoisture = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AverageMoisture = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RawUnscaled = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FilteredUnscaled = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AverageUnscaled = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoteValue = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BRIX = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Strain = 11,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RawUnscaled2 = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FilteredUnscaled2 = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ElectronicsTemperature = 12,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaterialTemperature = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResonatorTemperature = 13,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Sensor.Mode", Namespace="http://schemas.datacontract.org/2004/07/SensorClass")]
    public enum SensorMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Legacy = -1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standard = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModeA = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModeV = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModeE = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModeI = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        mode_INVALID = -1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        mode_FREQ = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        mode_AMP = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        mode_VOLTAGE = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        mode_EXC = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        mode_INDUCTANCE = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        A = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        E = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        V = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        I = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        F = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finish = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aggregate = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Volumetric = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Empty = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Interrogation = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = -1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mode_F = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 5,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Sensor.SensorConfig", Namespace="http://schemas.datacontract.org/2004/07/SensorClass")]
    public enum SensorSensorConfig : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HP02V1 = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HP02V2 = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HP03 = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HM05V1PRE15 = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HM05V1POST15 = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HM06 = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HM07 = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HT01 = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HT02 = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPORBPRE214 = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPORBPOST214 = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPORB2 = 11,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HL01 = 12,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HL02 = 13,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HP04 = 14,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HM08 = 15,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMXT = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPORB3 = 17,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPSE2 = 18,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPSE3 = 19,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HT03 = 20,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPXT2 = 21,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HIGHTEMPPROBE = 22,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HIGHTEMPMIX = 23,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMHT_FS = 24,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMHT_EX = 25,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMHT_EX_FS = 26,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPXT_EX = 27,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMXT_EX = 28,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMXT_FS = 29,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMXT_EX_FS = 30,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ETM01 = 31,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CMP01 = 32,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPBX01 = 33,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNSPECIFIED = 34,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NONE = 34,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 34,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HP01 = 33,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdvancedBrixOnly = 35,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BP01 = 36,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BRIXVALUES10BIT = 37,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsMicrowaveFeedDownwardLooking = 38,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsMicrowaveFeedDownwardLookingNoDensity = 39,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsMicrowaveFeedForwardLooking = 40,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsMicrowaveFeedForwardLookingFourModes = 41,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsMicrowaveFeedForwardLookingNoDensity = 42,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsVPortDownwardLooking = 43,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsVPortDownwardLookingFourModes = 44,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsVPortDownwardLookingNoDensity = 45,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsVPortForwardLooking = 46,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsVPortForwardLookingFourModes = 47,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicInorganicsVPortForwardLookingNoDensity = 48,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorMicrowaveFeedDownwardLooking = 49,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorMicrowaveFeedDownwardLookingFourModes = 50,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorMicrowaveFeedDownwardLookingNoDensity = 51,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorMicrowaveFeedForwardLooking = 52,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorMicrowaveFeedForwardLookingFourModes = 53,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorMicrowaveFeedForwardLookingNoDensity = 54,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorVPortDownwardLooking = 55,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorVPortDownwardLookingFourModes = 56,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorVPortDownwardLookingNoDensity = 57,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorVPortForwardLooking = 58,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorVPortForwardLookingFourModes = 59,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsIndicatorVPortForwardLookingNoDensity = 60,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsMicrowaveFeedDownwardLooking = 61,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsMicrowaveFeedDownwardLookingFourModes = 62,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsMicrowaveFeedDownwardLookingNoDensity = 63,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsMicrowaveFeedForwardLooking = 64,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsMicrowaveFeedForwardLookingFourModes = 65,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsMicrowaveFeedForwardLookingNoDensity = 66,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsVPortDownwardLooking = 67,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsVPortDownwardLookingFourModes = 68,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsVPortDownwardLookingNoDensity = 69,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsVPortForwardLooking = 70,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsVPortForwardLookingFourModes = 71,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicOrganicsVPortForwardLookingNoDensity = 72,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BrileviaMa100 = 73,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BrileviaMa101 = 74,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Brix = 75,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Brix1 = 76,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Brix2 = 77,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Brix3 = 78,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BrixAutoTrack = 79,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        C9 = 80,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CombinedBinFipTrend = 81,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CompactType3INOX = 82,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DROPVALUES10BIT = 83,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedBrixConfig = 84,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedBrixConfig2 = 85,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FilterOf10 = 86,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Forrced0x28 = 87,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroundwaterConfig = 88,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HI0063 = 89,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HI0065 = 90,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HI0067 = 91,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HI0091 = 92,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0061 = 93,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0089AO = 94,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0089Flow = 95,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0089FlowCharterComms = 96,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0089Mineral = 97,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0089ModeSelect = 98,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0089ModeSelectRaw = 99,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0089Strains = 100,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102AO = 101,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102AnalogueOutputRawMoistureV3_0AllParamsSimple = 102,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102AnalogueOutputRawMoistureV3_0SimpleLC = 103,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102AnalogueOutputRawMoistureV3_0SimpleRL = 104,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102BrixOnly = 105,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102CVHA1000 = 106,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102CVHA1000_HS0105 = 107,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102CVHA2000 = 108,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102CVHA600 = 109,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102CVHADTS = 110,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102CVHARAP1000 = 111,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102CVHARAP600 = 112,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102HydrobusFlow8 = 113,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102InlineMulti = 114,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102Mineral = 115,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102Multi = 116,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102MultiMaster = 117,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102MultiRaw = 118,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102MultiRawMaster = 119,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102MultiRawSlave = 120,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102MultiSlave = 121,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102RawMoisture = 122,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102Unscaled = 123,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS0102WeighScale = 124,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HSH_Resonator = 125,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HSR_Resonator = 126,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_RT_CSTM_CFG_CB30 = 127,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_RT_CSTM_CFG_CB30i = 128,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_RT_CSTM_CFG_CBM10 = 129,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_RT_CSTM_CFG_CIC = 130,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_RT_CSTM_CFG_HS_LEVEL = 131,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HS_RT_CSTM_CFG_HS_LEVEL_HT = 132,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HydroReturnConfig = 133,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HydrolateConfig = 134,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        K9 = 135,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Length2_Analogue1 = 136,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Length2_Analogue2_Digital1Warning = 137,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Length2_Digital1Warning = 138,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Length3_Analogue1 = 139,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Length3_Digital1Warning = 140,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Luyten = 141,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        M2 = 142,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        M6 = 143,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        M7 = 144,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        M9 = 145,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MeasureModeAutomatic = 146,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Moisture = 147,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NEW_SOFBIXVALUES8BIT = 148,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OGP = 149,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SEN_CF_HTW_MODE = 150,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SEN_CF_MODEL_6 = 151,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SEN_CF_MODE_MLF = 152,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SEN_CF_MODE_RSTRCT = 153,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SEN_IHUB_MODEL = 154,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SEN_MODEL_54 = 155,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SINGLEMAT = 156,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SOFBIXVALUES8TO24BIT = 157,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SOFBIXVALUESOUTPUT0TO10V = 158,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SOFBIXVALUESOUTPUT4TO20ma = 159,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STANDARD10BIT = 160,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScratchBoardConfig = 161,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SixInch = 162,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StandardBrixOnlyConfig = 163,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        T6 = 164,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        T7 = 165,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        T9 = 166,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TEMPCNFG2 = 167,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TalnorioMa101 = 168,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VR25NDRGBD = 169,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VR25NDRGBDBS = 170,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VR25NDRGBDPLUS = 171,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VR25NDRGBDPLUSBS = 172,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VR25RFA = 173,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VR9025BRIX = 174,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VR9025BRIXRB = 175,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VS25ADBRIX = 176,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VS25ADBRIXRB = 177,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VS30RF_BRIX = 178,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VS30RF_BRIX_RB = 179,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZalrinorAutomatic = 180,
    }
}

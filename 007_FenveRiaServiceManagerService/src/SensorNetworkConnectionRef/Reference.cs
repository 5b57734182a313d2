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
        F = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        A = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        V = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        E = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        I = 4,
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
        HPXT_EX = 24,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HMXT_EX = 25,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MIXXTATEX = 26,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MIXXT = 27,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNSPECIFIED = 28,
    }
}

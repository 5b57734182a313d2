namespace FenveRia.ServiceManagerService.SensorNetworkConnectionRef {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.dalvevio.com/sensorcommunicationservicelibrary", ConfigurationName="SensorNetworkConnectionRef.ISensorNetworkService")]
    public interface ISensorNetworkService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeEthernetRelayPort", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeEthernetRelayPortResponse")]
        bool ChangeEthernetRelayPort(int newPort);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeEthernetRelaySensorNetworkPort", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeEthernetRelaySensorNetworkPortResponse")]
        bool ChangeEthernetRelaySensorNetworkPort(string newComPort);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "reateHydroLink", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "reateHydroLinkResponse")]
        HydroLinkProtocol.HydroLink CreateHydroLink(HydroLinkProtocol.HydroLink.CommObject CommSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "heckHydroLink", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "heckHydroLinkResponse")]
        HydroLinkProtocol.HydroLink CheckHydroLink(string Address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "loseHydroLink", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "loseHydroLinkResponse")]
        void CloseHydroLink(string ConnectionName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etNetworkChannelAddressForSensor", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etNetworkChannelAddressForSensorResponse")]
        string GetNetworkChannelAddressForSensor(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etBaudRate", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etBaudRateResponse")]
        HydroLinkProtocol.HydroLink.BaudRate GetBaudRate(string NetworkName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etBaudRate", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etBaudRateResponse")]
        bool SetBaudRate(string NetworkName, HydroLinkProtocol.HydroLink.BaudRate BaudRequired);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/T" +
            "estLink", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/T" +
            "estLinkResponse")]
        bool TestLink();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "earchNetwork", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "earchNetworkResponse")]
        HydroLinkProtocol.HydroLink.SensorInfo[] SearchNetwork(string NetworkName, int TimeOut, bool StopAtFirst);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorInfo", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorInfoResponse")]
        System.Nullable<HydroLinkProtocol.HydroLink.SensorInfo> GetSensorInfo(string NetworkName, int SensorAddress, int Timeout);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/F" +
            "astSearch", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/F" +
            "astSearchResponse")]
        HydroLinkProtocol.HydroLink.SensorInfo[] FastSearch(string NetworkName, int Timeout);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "ommitToFlash", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "ommitToFlashResponse")]
        bool CommitToFlash(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/W" +
            "riteFlash", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/W" +
            "riteFlashResponse")]
        bool WriteFlash(string SensorID, int PageNumber, string FlashData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/U" +
            "pdateFlash", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/U" +
            "pdateFlashResponse")]
        bool UpdateFlash(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/B" +
            "ackupSensor", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/B" +
            "ackupSensorResponse")]
        bool BackupSensor(string SensorID, System.IO.FileInfo BackupFile, System.Globalization.CultureInfo RequiredCulture, string SoftwareVersionInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "estoreSensor", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "estoreSensorResponse")]
        bool RestoreSensor(string SensorID, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/B" +
            "ackupFlash", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/B" +
            "ackupFlashResponse")]
        bool BackupFlash(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "estoreFlash", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "estoreFlashResponse")]
        bool RestoreFlash(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/B" +
            "ackupFactory", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/B" +
            "ackupFactoryResponse")]
        bool BackupFactory(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "estoreFactory", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "estoreFactoryResponse")]
        bool RestoreFactory(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/U" +
            "pgradeSensor", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/U" +
            "pgradeSensorResponse")]
        bool UpgradeSensor(string SensorID, string UpgradeFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorConfigurationResponse")]
        SensorCommunication.Contracts.SensorConfiguration GetSensorConfiguration(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorConfigurationResponse")]
        SensorCommunication.Contracts.SensorConfiguration SetSensorConfiguration(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorNameAndAddress", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorNameAndAddressResponse")]
        bool SetSensorNameAndAddress(string SensorID, int NewAddress, string NewName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorIOConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorIOConfigurationResponse")]
        void GetSensorIOConfiguration(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorIOConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorIOConfigurationResponse")]
        void SetSensorIOConfiguration(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorFilterSettings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorFilterSettingsResponse")]
        void GetSensorFilterSettings(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorFilterSettings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorFilterSettingsResponse")]
        void SetSensorFilterSettings(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorAveragingAndAutotrackSettings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorAveragingAndAutotrackSettingsResponse")]
        void GetSensorAveragingAndAutotrackSettings(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorAveragingAndAutotrackSettings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorAveragingAndAutotrackSettingsResponse")]
        void SetSensorAveragingAndAutotrackSettings(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorSignalCalibrationSettings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorSignalCalibrationSettingsResponse")]
        void GetSensorSignalCalibrationSettings(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorCalibrationSettings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etSensorCalibrationSettingsResponse")]
        void SetSensorCalibrationSettings(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/A" +
            "ctionCalibrate", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/A" +
            "ctionCalibrateResponse")]
        SensorHS_STATUS ActionCalibrate(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/A" +
            "ctionCalibrateStatus", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/A" +
            "ctionCalibrateStatusResponse")]
        string ActionCalibrateStatus(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadSensorAirReadings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadSensorAirReadingsResponse")]
        SensorCommunication.Contracts.SensorConfiguration ReadSensorAirReadings(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadSensorWaterReadings", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadSensorWaterReadingsResponse")]
        SensorCommunication.Contracts.SensorConfiguration ReadSensorWaterReadings(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorResonatorParameters", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorResonatorParametersResponse")]
        SensorCommunication.Contracts.DiagnosticsData GetSensorResonatorParameters(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorDiagnostics", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorDiagnosticsResponse")]
        SensorCommunication.Contracts.DiagnosticsData GetSensorDiagnostics(string SensorID, int GraphDefinition);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorLiveData", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorLiveDataResponse")]
        SensorCommunication.Contracts.SensorLiveData GetSensorLiveData(string SensorID, SensorLiveDataType[] LiveDataRequired);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorStatus", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etSensorStatusResponse")]
        SensorCommunication.Contracts.SensorStatus GetSensorStatus(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/A" +
            "ctivateHardwareDiagnosticsMode", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/A" +
            "ctivateHardwareDiagnosticsModeResponse")]
        void ActivateHardwareDiagnosticsMode(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etHardwareStatus", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etHardwareStatusResponse")]
        SensorCommunication.Contracts.HardwareStatus GetHardwareStatus(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/W" +
            "riteDACLoop1mA", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/W" +
            "riteDACLoop1mAResponse")]
        void WriteDACLoop1mA(string SensorID, double mAValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/W" +
            "riteDACLoop2mA", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/W" +
            "riteDACLoop2mAResponse")]
        void WriteDACLoop2mA(string SensorID, double mAValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadDigitalInput1Status", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadDigitalInput1StatusResponse")]
        int ReadDigitalInput1Status(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadDigitalIO2Status", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/R" +
            "eadDigitalIO2StatusResponse")]
        int ReadDigitalIO2Status(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etDigitalIO2Status", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etDigitalIO2StatusResponse")]
        void SetDigitalIO2Status(string SensorID, int ValueToWrite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etVCOControlValue", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etVCOControlValueResponse")]
        void SetVCOControlValue(string SensorID, int ValueToWrite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etRFAttenuatorValue", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etRFAttenuatorValueResponse")]
        void SetRFAttenuatorValue(string SensorID, int ValueToWrite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAveragingStatus", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAveragingStatusResponse")]
        bool GetAveragingStatus(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etRunTimeInMinutes", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etRunTimeInMinutesResponse")]
        int GetRunTimeInMinutes(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etMinMaxTemp", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etMinMaxTempResponse")]
        string GetMinMaxTemp(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etEventLogEvent", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etEventLogEventResponse")]
        SensorCommunication.Contracts.EventLogEventEntry GetEventLogEvent(string SensorID, int Position);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etTrendData", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etTrendDataResponse")]
        System.Collections.Generic.Dictionary<System.DateTime, double> GetTrendData(string SensorID, int Trend, SensorMode ModeType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCommonLiveParameters", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCommonLiveParametersResponse")]
        System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.CommonLiveParameters> GetCommonLiveParameters(string SensorID, bool GetBrix, bool GetAutoTrackValues);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etModeAnalysisParameters", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etModeAnalysisParametersResponse")]
        System.Collections.Generic.Dictionary<System.DateTime, SensorCommunication.Contracts.ModeAnalysisParameters> GetModeAnalysisParameters(string SensorID, bool ReadTemperatures);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etModeAnalysisParametersFilteredUnscaled", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etModeAnalysisParametersFilteredUnscaledResponse")]
        System.Collections.Generic.Dictionary<System.DateTime, SensorCommunication.Contracts.ModeAnalysisParameters> GetModeAnalysisParametersFilteredUnscaled(string SensorID, bool ReadTemperatures);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etShortMeasurements", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etShortMeasurementsResponse")]
        System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.ShortMeasurement[]> GetShortMeasurements(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etFullMeasurements", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etFullMeasurementsResponse")]
        System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.FullMeasurement[]> GetFullMeasurements(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDataLog", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDataLogResponse")]
        System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.DataLog[]> GetDataLog(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDataLogExtended", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDataLogExtendedResponse")]
        System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.DataLogExtended[]> GetDataLogExtended(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDataLogDoubleExtended", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDataLogDoubleExtendedResponse")]
        System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.DataLogDoubleExtended[]> GetDataLogDoubleExtended(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationName", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationNameResponse")]
        string GetCalibrationName(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCalibrationName", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCalibrationNameResponse")]
        bool SetCalibrationName(string SensorID, string CalibrationName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCurrentCalibrationInUseID", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCurrentCalibrationInUseIDResponse")]
        System.Guid GetCurrentCalibrationInUseID(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCurrentCalibrationInUseID", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCurrentCalibrationInUseIDResponse")]
        bool SetCurrentCalibrationInUseID(string SensorID, System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationCoefficients", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationCoefficientsResponse")]
        SensorCommunication.Contracts.SensorConfiguration GetCalibrationCoefficients(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationCoefficientsBrix", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationCoefficientsBrixResponse")]
        SensorCommunication.Contracts.SensorConfiguration GetCalibrationCoefficientsBrix(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCalibrationCoefficients", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCalibrationCoefficientsResponse")]
        bool SetCalibrationCoefficients(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet, bool FileRestore);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationPoint", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etCalibrationPointResponse")]
        SensorCommunication.Contracts.CalibrationRecord GetCalibrationPoint(string SensorID, int CalibrationPointNumber, int TableNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllCalibrationPoints", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllCalibrationPointsResponse")]
        SensorCommunication.Contracts.CalibrationRecord[] GetAllCalibrationPoints(string SensorID, int TableNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCalibrationPoint", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etCalibrationPointResponse")]
        bool SetCalibrationPoint(string SensorID, int RecordNumber, SensorCommunication.Contracts.CalibrationRecord RecordToWrite, int TableNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDigitalInputConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etDigitalInputConfigurationResponse")]
        int GetDigitalInputConfiguration(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "tartAveraging", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "tartAveragingResponse")]
        void StartAveraging(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "topAveraging", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "topAveragingResponse")]
        void StopAveraging(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAverageUnscaledValues", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAverageUnscaledValuesResponse")]
        SensorCommunication.Contracts.FullMeasurement GetAverageUnscaledValues(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etFilteredUnscaledValues", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etFilteredUnscaledValuesResponse")]
        SensorCommunication.Contracts.FullMeasurement GetFilteredUnscaledValues(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllUnscaledData", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllUnscaledDataResponse")]
        SensorCommunication.Contracts.AllUnscaledData GetAllUnscaledData(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllMoistureData", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllMoistureDataResponse")]
        SensorCommunication.Contracts.AllMoistureData GetAllMoistureData(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllAutoTrackData", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/G" +
            "etAllAutoTrackDataResponse")]
        SensorCommunication.Contracts.AllAutoTrackData GetAllAutoTrackData(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "endRawMessage", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "endRawMessageResponse")]
        byte[] SendRawMessage(string networkName, byte[] message, int timeout);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etComPortRelayEnabled", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etComPortRelayEnabledResponse")]
        bool SetComPortRelayEnabled(bool EnableRelay);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etEthernetRelayEnabled", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/S" +
            "etEthernetRelayEnabledResponse")]
        bool SetEthernetRelayEnabled(bool EnableRelay);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeControlSystemSerialPort", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeControlSystemSerialPortResponse")]
        bool ChangeControlSystemSerialPort(string newPortName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeSensorNetworkSerialPort", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeSensorNetworkSerialPortResponse")]
        bool ChangeSensorNetworkSerialPort(string newPortName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeEthernetRelayIPAddress", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/ISensorNetworkService/C" +
            "hangeEthernetRelayIPAddressResponse")]
        bool ChangeEthernetRelayIPAddress(string newIPAddress);
    }
}

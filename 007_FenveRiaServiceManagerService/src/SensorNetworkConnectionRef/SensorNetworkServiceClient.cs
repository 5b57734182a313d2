namespace FenveRia.ServiceManagerService.SensorNetworkConnectionRef {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SensorNetworkServiceClient : System.ServiceModel.ClientBase<FenveRia.ServiceManagerService.SensorNetworkConnectionRef.ISensorNetworkService>, FenveRia.ServiceManagerService.SensorNetworkConnectionRef.ISensorNetworkService {
        
        public SensorNetworkServiceClient() {
        }
        
        public SensorNetworkServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SensorNetworkServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SensorNetworkServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SensorNetworkServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool ChangeEthernetRelayPort(int newPort) {
            return base.Channel.ChangeEthernetRelayPort(newPort);
        }
        
        public bool ChangeEthernetRelaySensorNetworkPort(string newComPort) {
            return base.Channel.ChangeEthernetRelaySensorNetworkPort(newComPort);
        }
        
        public HydroLinkProtocol.HydroLink CreateHydroLink(HydroLinkProtocol.HydroLink.CommObject CommSettings) {
            return base.Channel.CreateHydroLink(CommSettings);
        }
        
        public HydroLinkProtocol.HydroLink CheckHydroLink(string Address) {
            return base.Channel.CheckHydroLink(Address);
        }
        
        public void CloseHydroLink(string ConnectionName) {
            base.Channel.CloseHydroLink(ConnectionName);
        }
        
        public string GetNetworkChannelAddressForSensor(string SensorID) {
            return base.Channel.GetNetworkChannelAddressForSensor(SensorID);
        }
        
        public HydroLinkProtocol.HydroLink.BaudRate GetBaudRate(string NetworkName) {
            return base.Channel.GetBaudRate(NetworkName);
        }
        
        public bool SetBaudRate(string NetworkName, HydroLinkProtocol.HydroLink.BaudRate BaudRequired) {
            return base.Channel.SetBaudRate(NetworkName, BaudRequired);
        }
        
        public bool TestLink() {
            return base.Channel.TestLink();
        }
        
        public HydroLinkProtocol.HydroLink.SensorInfo[] SearchNetwork(string NetworkName, int TimeOut, bool StopAtFirst) {
            return base.Channel.SearchNetwork(NetworkName, TimeOut, StopAtFirst);
        }
        
        public System.Nullable<HydroLinkProtocol.HydroLink.SensorInfo> GetSensorInfo(string NetworkName, int SensorAddress, int Timeout) {
            return base.Channel.GetSensorInfo(NetworkName, SensorAddress, Timeout);
        }
        
        public HydroLinkProtocol.HydroLink.SensorInfo[] FastSearch(string NetworkName, int Timeout) {
            return base.Channel.FastSearch(NetworkName, Timeout);
        }
        
        public bool CommitToFlash(string SensorID) {
            return base.Channel.CommitToFlash(SensorID);
        }
        
        public bool WriteFlash(string SensorID, int PageNumber, string FlashData) {
            return base.Channel.WriteFlash(SensorID, PageNumber, FlashData);
        }
        
        public bool UpdateFlash(string SensorID) {
            return base.Channel.UpdateFlash(SensorID);
        }
        
        public bool BackupSensor(string SensorID, System.IO.FileInfo BackupFile, System.Globalization.CultureInfo RequiredCulture, string SoftwareVersionInfo) {
            return base.Channel.BackupSensor(SensorID, BackupFile, RequiredCulture, SoftwareVersionInfo);
        }
        
        public bool RestoreSensor(string SensorID, string FileName) {
            return base.Channel.RestoreSensor(SensorID, FileName);
        }
        
        public bool BackupFlash(string SensorID) {
            return base.Channel.BackupFlash(SensorID);
        }
        
        public bool RestoreFlash(string SensorID) {
            return base.Channel.RestoreFlash(SensorID);
        }
        
        public bool BackupFactory(string SensorID) {
            return base.Channel.BackupFactory(SensorID);
        }
        
        public bool RestoreFactory(string SensorID) {
            return base.Channel.RestoreFactory(SensorID);
        }
        
        public bool UpgradeSensor(string SensorID, string UpgradeFileName) {
            return base.Channel.UpgradeSensor(SensorID, UpgradeFileName);
        }
        
        public SensorCommunication.Contracts.SensorConfiguration GetSensorConfiguration(string SensorID) {
            return base.Channel.GetSensorConfiguration(SensorID);
        }
        
        public SensorCommunication.Contracts.SensorConfiguration SetSensorConfiguration(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet) {
            return base.Channel.SetSensorConfiguration(SensorConfigurationToSet);
        }
        
        public bool SetSensorNameAndAddress(string SensorID, int NewAddress, string NewName) {
            return base.Channel.SetSensorNameAndAddress(SensorID, NewAddress, NewName);
        }
        
        public void GetSensorIOConfiguration(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate) {
            base.Channel.GetSensorIOConfiguration(ref ConfigurationToUpdate);
        }
        
        public void SetSensorIOConfiguration(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet) {
            base.Channel.SetSensorIOConfiguration(SensorConfigurationToSet);
        }
        
        public void GetSensorFilterSettings(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate) {
            base.Channel.GetSensorFilterSettings(ref ConfigurationToUpdate);
        }
        
        public void SetSensorFilterSettings(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet) {
            base.Channel.SetSensorFilterSettings(SensorConfigurationToSet);
        }
        
        public void GetSensorAveragingAndAutotrackSettings(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate) {
            base.Channel.GetSensorAveragingAndAutotrackSettings(ref ConfigurationToUpdate);
        }
        
        public void SetSensorAveragingAndAutotrackSettings(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet) {
            base.Channel.SetSensorAveragingAndAutotrackSettings(SensorConfigurationToSet);
        }
        
        public void GetSensorSignalCalibrationSettings(ref SensorCommunication.Contracts.SensorConfiguration ConfigurationToUpdate) {
            base.Channel.GetSensorSignalCalibrationSettings(ref ConfigurationToUpdate);
        }
        
        public void SetSensorCalibrationSettings(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet) {
            base.Channel.SetSensorCalibrationSettings(SensorConfigurationToSet);
        }
        
        public FenveRia.ServiceManagerService.SensorNetworkConnectionRef.SensorHS_STATUS ActionCalibrate(string SensorID) {
            return base.Channel.ActionCalibrate(SensorID);
        }
        
        public string ActionCalibrateStatus(string SensorID) {
            return base.Channel.ActionCalibrateStatus(SensorID);
        }
        
        public SensorCommunication.Contracts.SensorConfiguration ReadSensorAirReadings(string SensorID) {
            return base.Channel.ReadSensorAirReadings(SensorID);
        }
        
        public SensorCommunication.Contracts.SensorConfiguration ReadSensorWaterReadings(string SensorID) {
            return base.Channel.ReadSensorWaterReadings(SensorID);
        }
        
        public SensorCommunication.Contracts.DiagnosticsData GetSensorResonatorParameters(string SensorID) {
            return base.Channel.GetSensorResonatorParameters(SensorID);
        }
        
        public SensorCommunication.Contracts.DiagnosticsData GetSensorDiagnostics(string SensorID, int GraphDefinition) {
            return base.Channel.GetSensorDiagnostics(SensorID, GraphDefinition);
        }
        
        public SensorCommunication.Contracts.SensorLiveData GetSensorLiveData(string SensorID, FenveRia.ServiceManagerService.SensorNetworkConnectionRef.SensorLiveDataType[] LiveDataRequired) {
            return base.Channel.GetSensorLiveData(SensorID, LiveDataRequired);
        }
        
        public SensorCommunication.Contracts.SensorStatus GetSensorStatus(string SensorID) {
            return base.Channel.GetSensorStatus(SensorID);
        }
        
        public void ActivateHardwareDiagnosticsMode(string SensorID) {
            base.Channel.ActivateHardwareDiagnosticsMode(SensorID);
        }
        
        public SensorCommunication.Contracts.HardwareStatus GetHardwareStatus(string SensorID) {
            return base.Channel.GetHardwareStatus(SensorID);
        }
        
        public void WriteDACLoop1mA(string SensorID, double mAValue) {
            base.Channel.WriteDACLoop1mA(SensorID, mAValue);
        }
        
        public void WriteDACLoop2mA(string SensorID, double mAValue) {
            base.Channel.WriteDACLoop2mA(SensorID, mAValue);
        }
        
        public int ReadDigitalInput1Status(string SensorID) {
            return base.Channel.ReadDigitalInput1Status(SensorID);
        }
        
        public int ReadDigitalIO2Status(string SensorID) {
            return base.Channel.ReadDigitalIO2Status(SensorID);
        }
        
        public void SetDigitalIO2Status(string SensorID, int ValueToWrite) {
            base.Channel.SetDigitalIO2Status(SensorID, ValueToWrite);
        }
        
        public void SetVCOControlValue(string SensorID, int ValueToWrite) {
            base.Channel.SetVCOControlValue(SensorID, ValueToWrite);
        }
        
        public void SetRFAttenuatorValue(string SensorID, int ValueToWrite) {
            base.Channel.SetRFAttenuatorValue(SensorID, ValueToWrite);
        }
        
        public bool GetAveragingStatus(string SensorID) {
            return base.Channel.GetAveragingStatus(SensorID);
        }
        
        public int GetRunTimeInMinutes(string SensorID) {
            return base.Channel.GetRunTimeInMinutes(SensorID);
        }
        
        public string GetMinMaxTemp(string SensorID) {
            return base.Channel.GetMinMaxTemp(SensorID);
        }
        
        public SensorCommunication.Contracts.EventLogEventEntry GetEventLogEvent(string SensorID, int Position) {
            return base.Channel.GetEventLogEvent(SensorID, Position);
        }
        
        public System.Collections.Generic.Dictionary<System.DateTime, double> GetTrendData(string SensorID, int Trend, FenveRia.ServiceManagerService.SensorNetworkConnectionRef.SensorMode ModeType) {
            return base.Channel.GetTrendData(SensorID, Trend, ModeType);
        }
        
        public System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.CommonLiveParameters> GetCommonLiveParameters(string SensorID, bool GetBrix, bool GetAutoTrackValues) {
            return base.Channel.GetCommonLiveParameters(SensorID, GetBrix, GetAutoTrackValues);
        }
        
        public System.Collections.Generic.Dictionary<System.DateTime, SensorCommunication.Contracts.ModeAnalysisParameters> GetModeAnalysisParameters(string SensorID, bool ReadTemperatures) {
            return base.Channel.GetModeAnalysisParameters(SensorID, ReadTemperatures);
        }
        
        public System.Collections.Generic.Dictionary<System.DateTime, SensorCommunication.Contracts.ModeAnalysisParameters> GetModeAnalysisParametersFilteredUnscaled(string SensorID, bool ReadTemperatures) {
            return base.Channel.GetModeAnalysisParametersFilteredUnscaled(SensorID, ReadTemperatures);
        }
        
        public System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.ShortMeasurement[]> GetShortMeasurements(string SensorID) {
            return base.Channel.GetShortMeasurements(SensorID);
        }
        
        public System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.FullMeasurement[]> GetFullMeasurements(string SensorID) {
            return base.Channel.GetFullMeasurements(SensorID);
        }
        
        public System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.DataLog[]> GetDataLog(string SensorID) {
            return base.Channel.GetDataLog(SensorID);
        }
        
        public System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.DataLogExtended[]> GetDataLogExtended(string SensorID) {
            return base.Channel.GetDataLogExtended(SensorID);
        }
        
        public System.Collections.Generic.KeyValuePair<System.DateTime, SensorCommunication.Contracts.DataLogDoubleExtended[]> GetDataLogDoubleExtended(string SensorID) {
            return base.Channel.GetDataLogDoubleExtended(SensorID);
        }
        
        public string GetCalibrationName(string SensorID) {
            return base.Channel.GetCalibrationName(SensorID);
        }
        
        public bool SetCalibrationName(string SensorID, string CalibrationName) {
            return base.Channel.SetCalibrationName(SensorID, CalibrationName);
        }
        
        public System.Guid GetCurrentCalibrationInUseID(string SensorID) {
            return base.Channel.GetCurrentCalibrationInUseID(SensorID);
        }
        
        public bool SetCurrentCalibrationInUseID(string SensorID, System.Guid CalibrationID) {
            return base.Channel.SetCurrentCalibrationInUseID(SensorID, CalibrationID);
        }
        
        public SensorCommunication.Contracts.SensorConfiguration GetCalibrationCoefficients(string SensorID) {
            return base.Channel.GetCalibrationCoefficients(SensorID);
        }
        
        public SensorCommunication.Contracts.SensorConfiguration GetCalibrationCoefficientsBrix(string SensorID) {
            return base.Channel.GetCalibrationCoefficientsBrix(SensorID);
        }
        
        public bool SetCalibrationCoefficients(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToSet, bool FileRestore) {
            return base.Channel.SetCalibrationCoefficients(SensorConfigurationToSet, FileRestore);
        }
        
        public SensorCommunication.Contracts.CalibrationRecord GetCalibrationPoint(string SensorID, int CalibrationPointNumber, int TableNumber) {
            return base.Channel.GetCalibrationPoint(SensorID, CalibrationPointNumber, TableNumber);
        }
        
        public SensorCommunication.Contracts.CalibrationRecord[] GetAllCalibrationPoints(string SensorID, int TableNumber) {
            return base.Channel.GetAllCalibrationPoints(SensorID, TableNumber);
        }
        
        public bool SetCalibrationPoint(string SensorID, int RecordNumber, SensorCommunication.Contracts.CalibrationRecord RecordToWrite, int TableNumber) {
            return base.Channel.SetCalibrationPoint(SensorID, RecordNumber, RecordToWrite, TableNumber);
        }
        
        public int GetDigitalInputConfiguration(string SensorID) {
            return base.Channel.GetDigitalInputConfiguration(SensorID);
        }
        
        public void StartAveraging(string SensorID) {
            base.Channel.StartAveraging(SensorID);
        }
        
        public void StopAveraging(string SensorID) {
            base.Channel.StopAveraging(SensorID);
        }
        
        public SensorCommunication.Contracts.FullMeasurement GetAverageUnscaledValues(string SensorID) {
            return base.Channel.GetAverageUnscaledValues(SensorID);
        }
        
        public SensorCommunication.Contracts.FullMeasurement GetFilteredUnscaledValues(string SensorID) {
            return base.Channel.GetFilteredUnscaledValues(SensorID);
        }
        
        public SensorCommunication.Contracts.AllUnscaledData GetAllUnscaledData(string SensorID) {
            return base.Channel.GetAllUnscaledData(SensorID);
        }
        
        public SensorCommunication.Contracts.AllMoistureData GetAllMoistureData(string SensorID) {
            return base.Channel.GetAllMoistureData(SensorID);
        }
        
        public SensorCommunication.Contracts.AllAutoTrackData GetAllAutoTrackData(string SensorID) {
            return base.Channel.GetAllAutoTrackData(SensorID);
        }
        
        public byte[] SendRawMessage(string networkName, byte[] message, int timeout) {
            return base.Channel.SendRawMessage(networkName, message, timeout);
        }
        
        public bool SetComPortRelayEnabled(bool EnableRelay) {
            return base.Channel.SetComPortRelayEnabled(EnableRelay);
        }
        
        public bool SetEthernetRelayEnabled(bool EnableRelay) {
            return base.Channel.SetEthernetRelayEnabled(EnableRelay);
        }
        
        public bool ChangeControlSystemSerialPort(string newPortName) {
            return base.Channel.ChangeControlSystemSerialPort(newPortName);
        }
        
        public bool ChangeSensorNetworkSerialPort(string newPortName) {
            return base.Channel.ChangeSensorNetworkSerialPort(newPortName);
        }
        
        public bool ChangeEthernetRelayIPAddress(string newIPAddress) {
            return base.Channel.ChangeEthernetRelayIPAddress(newIPAddress);
        }
    }
}

namespace FenveRia.ServiceManagerService.ServiceManagerRef {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.dalvevio.com/FenveRiaServices", ConfigurationName="ServiceManagerRef.IFenveRiaServiceManager")]
    public interface IFenveRiaServiceManager {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/TestConnection", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/TestConnectionR" +
            "esponse")]
        bool TestConnection();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartDatabaseSe" +
            "rvice", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartDatabaseS" +
            "erviceResponse")]
        void StartDatabaseService();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopDatabaseSe" +
            "rvice", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopDatabaseS" +
            "erviceResponse")]
        void StopDatabaseService();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartSensorCom" +
            "municationsService", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartSensorC" +
            "ommunicationsServiceResponse")]
        void StartSensorCommunicationsService();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopSensorCom" +
            "municationsService", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopSensorC" +
            "ommunicationsServiceResponse")]
        void StopSensorCommunicationsService();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/GetConfigurati" +
            "on", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/GetConfiguratio" +
            "nResponse")]
        FenveRia.Contracts.EndpointConnectionSettings GetConfiguration();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetConfigurati" +
            "on", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetConfiguratio" +
            "nResponse")]
        void SetConfiguration(FenveRia.Contracts.EndpointConnectionSettings updatedSettings);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetUserNamesAn" +
            "dPasswords", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetUserName" +
            "sAndPasswordsResponse")]
        void SetUserNamesAndPasswords(string username, string password);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetComPortRelay" +
            "Enabled", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetComPortRela" +
            "yEnabledResponse")]
        bool SetComPortRelayEnabled(bool EnableRelay);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetEthernetRela" +
            "yEnabled", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetEthernetRela" +
            "yEnabledResponse")]
        bool SetEthernetRelayEnabled(bool EnableRelay);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeControlSy" +
            "stemSerialPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeControlS" +
            "ystemSerialPortResponse")]
        bool ChangeControlSystemSerialPort(string newPortName);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeSensorNet" +
            "workSerialPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeSensorN" +
            "etworkSerialPortResponse")]
        bool ChangeSensorNetworkSerialPort(string newPortName);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEtherne" +
            "tRelayIPAddress", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "ayIPAddressResponse")]
        bool ChangeEthernetRelayIPAddress(string newIPAddress);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEtherne" +
            "tRelayPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRelayP" +
            "ortResponse")]
        bool ChangeEthernetRelayPort(int newPort);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEtherne" +
            "tRelaySensorNetworkPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "aySensorNetworkPortResponse")]
        bool ChangeEthernetRelaySensorNetworkPort(string newComPort);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class FenveRiaServiceManagerClient : System.ServiceModel.ClientBase<FenveRia.ServiceManagerService.ServiceManagerRef.IFenveRiaServiceManager>, FenveRia.ServiceManagerService.ServiceManagerRef.IFenveRiaServiceManager {
        
        public FenveRiaServiceManagerClient() {
        }
        
        public FenveRiaServiceManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FenveRiaServiceManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FenveRiaServiceManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FenveRiaServiceManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool TestConnection() {
            return base.Channel.TestConnection();
        }
        
        public void StartDatabaseService() {
            base.Channel.StartDatabaseService();
        }
        
        public void StopDatabaseService() {
            base.Channel.StopDatabaseService();
        }
        
        public void StartSensorCommunicationsService() {
            base.Channel.StartSensorCommunicationsService();
        }
        
        public void StopSensorCommunicationsService() {
            base.Channel.StopSensorCommunicationsService();
        }
        
        public FenveRia.Contracts.EndpointConnectionSettings GetConfiguration() {
            return base.Channel.GetConfiguration();
        }
        
        public void SetConfiguration(FenveRia.Contracts.EndpointConnectionSettings updatedSettings) {
            base.Channel.SetConfiguration(updatedSettings);
        }
        
        public void SetUserNamesAndPasswords(string username, string password) {
            base.Channel.SetUserNamesAndPasswords(username, password);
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
        
        public bool ChangeEthernetRelayPort(int newPort) {
            return base.Channel.ChangeEthernetRelayPort(newPort);
        }
        
        public bool ChangeEthernetRelaySensorNetworkPort(string newComPort) {
            return base.Channel.ChangeEthernetRelaySensorNetworkPort(newComPort);
        }
    }
}

#pragma warning disable 1591

namespace FenveRia.ViewModels.ServiceConfigurationProxy {
    /// <summary>
    /// Service interface for an external service configuration program to use the FenveRia services
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.dalvevio.com/FenveRiaServices", ConfigurationName="ServiceConfigurationProxy.IFenveRiaServiceManager")]
    public interface IFenveRiaServiceManager {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/TestConnection" +
            "", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/TestConnectionRe" +
            "sponse")]
        bool TestConnection();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartDatabaseSe" +
            "rvice", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartDatabaseSe" +
            "rviceResponse")]
        void StartDatabaseService();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopDatabaseSer" +
            "vice", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopDatabaseSer" +
            "viceResponse")]
        void StopDatabaseService();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartSensorComm" +
            "unicationsService", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StartSensorComm" +
            "unicationsServiceResponse")]
        void StartSensorCommunicationsService();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopSensorCommun" +
            "icationsService", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/StopSensorCommun" +
            "icationsServiceResponse")]
        void StopSensorCommunicationsService();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/GetConfigurati" +
            "on", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/GetConfigurati" +
            "onResponse")]
        FenveRia.Contracts.EndpointConnectionSettings GetConfiguration();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetConfigurati" +
            "on", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetConfigurati" +
            "onResponse")]
        void SetConfiguration(FenveRia.Contracts.EndpointConnectionSettings updatedSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetUserNamesAn" +
            "dPasswords", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetUserNamesAn" +
            "dPasswordsResponse")]
        void SetUserNamesAndPasswords(string username, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetComPortRelayE" +
            "nabled", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetComPortRelayE" +
            "nabledResponse")]
        bool SetComPortRelayEnabled(bool EnableRelay);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetEthernetRelay" +
            "Enabled", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SetEthernetRelay" +
            "EnabledResponse")]
        bool SetEthernetRelayEnabled(bool EnableRelay);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeControlSys" +
            "temSerialPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeControlSys" +
            "temSerialPortResponse")]
        bool ChangeControlSystemSerialPort(string newPortName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeSensorNetw" +
            "orkSerialPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeSensorNetw" +
            "orkSerialPortResponse")]
        bool ChangeSensorNetworkSerialPort(string newPortName);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "ayIPAddress", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "ayIPAddressResponse")]
        bool ChangeEthernetRelayIPAddress(string newIPAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "ayPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "ayPortResponse")]
        bool ChangeEthernetRelayPort(int newPort);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "aySensorNetworkPort", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/ChangeEthernetRel" +
            "aySensorNetworkPortResponse")]
        bool ChangeEthernetRelaySensorNetworkPort(string newComPort);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SaveEventLogs", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IFenveRiaServiceManager/SaveEventLogs" +
            "Response")]
        bool SaveEventLogs(string fileName);
    }
}

#pragma warning restore 1591

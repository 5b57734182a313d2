namespace FenveRia.ServiceManagerService.NetworkConnectionsRef {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.dalvevio.com/sensorcommunicationservicelibrary", ConfigurationName="NetworkConnectionsRef.INetworkConnections")]
    public interface INetworkConnections {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetComPortNames", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetComPortNamesResponse")]
        string[] GetComPortNames();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetUSBDeviceNames", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetUSBDeviceNamesResponse")]
        string[] GetUSBDeviceNames();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetLocalLantronixEthernetIPAddresses", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetLocalLantronixEthernetIPAddressesResponse")]
        SensorCommunication.Contracts.LantronixEthernetDevice[] GetLocalLantronixEthernetIPAddresses();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetAllLantronixDeviceConfigs", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetAllLantronixDeviceConfigsResponse")]
        SensorCommunication.Contracts.LantronixEthernetDevice[] GetAllLantronixDeviceConfigs();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetRemoteLantronixEthernetIPAddresses", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetRemoteLantronixEthernetIPAddressesResponse")]
        string[] GetRemoteLantronixEthernetIPAddresses();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetRemoteLantronixEthernetDevice", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetRemoteLantronixEthernetDeviceResponse")]
        SensorCommunication.Contracts.LantronixEthernetDevice GetRemoteLantronixEthernetDevice(string IPAddressOfDevice);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/ConfigureLantronixEthernetDevice", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/ConfigureLantronixEthernetDeviceResponse")]
        bool ConfigureLantronixEthernetDevice(string CurrentIPAddress, SensorCommunication.Contracts.LantronixEthernetDevice NewConfiguration);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/AddRemoteLantronixEthernetDevice", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/AddRemoteLantronixEthernetDeviceResponse")]
        void AddRemoteLantronixEthernetDevice(SensorCommunication.Contracts.LantronixEthernetDevice LantronixDeviceToAdd);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetServerConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/GetServerConfigurationResponse")]
        SensorCommunication.Contracts.EndpointConnectionSettings GetServerConfiguration();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/SetServerConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/SetServerConfigurationResponse")]
        void SetServerConfiguration(SensorCommunication.Contracts.EndpointConnectionSettings updatedSettings);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/RestartServiceConfigurationService", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnecti" +
            "ons/RestartServiceConfigurationServiceResponse")]
        void RestartServiceConfigurationService();
    }
}

namespace FenveRia.ViewModels.NetworkConnectionsServiceProxy {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.dalvevio.com/sensorcommunicationservicelibrary", ConfigurationName="NetworkConnectionsServiceProxy.INetworkConnections")]
    public interface INetworkConnections {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tComPortNames", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tComPortNamesResponse")]
        string[] GetComPortNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tUSBDeviceNames", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tUSBDeviceNamesResponse")]
        string[] GetUSBDeviceNames();

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tLocalLantronixEthernetIPAddresses", ReplyAction = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tLocalLantronixEthernetIPAddressesResponse")]
        SensorCommunication.Contracts.LantronixEthernetDevice[] GetLocalLantronixEthernetIPAddresses();

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tAllLantronixDeviceConfigs", ReplyAction = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tAllLantronixDeviceConfigsResponse")]
        SensorCommunication.Contracts.LantronixEthernetDevice[] GetAllLantronixDeviceConfigs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tRemoteLantronixEthernetIPAddresses", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tRemoteLantronixEthernetIPAddressesResponse")]
        string[] GetRemoteLantronixEthernetIPAddresses();

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tRemoteLantronixEthernetDevice", ReplyAction = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tRemoteLantronixEthernetDeviceResponse")]
        SensorCommunication.Contracts.LantronixEthernetDevice GetRemoteLantronixEthernetDevice(string IPAddressOfDevice);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Co" +
            "nfigureLantronixEthernetDevice", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Co" +
            "nfigureLantronixEthernetDeviceResponse")]
        bool ConfigureLantronixEthernetDevice(string CurrentIPAddress, SensorCommunication.Contracts.LantronixEthernetDevice NewConfiguration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ad" +
            "dRemoteLantronixEthernetDevice", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ad" +
            "dRemoteLantronixEthernetDeviceResponse")]
        void AddRemoteLantronixEthernetDevice(SensorCommunication.Contracts.LantronixEthernetDevice LantronixDeviceToAdd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tServerConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Ge" +
            "tServerConfigurationResponse")]
        SensorCommunication.Contracts.EndpointConnectionSettings GetServerConfiguration();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Se" +
            "tServerConfiguration", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Se" +
            "tServerConfigurationResponse")]
        void SetServerConfiguration(SensorCommunication.Contracts.EndpointConnectionSettings updatedSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Re" +
            "startServiceConfigurationService", ReplyAction="http://schemas.dalvevio.com/sensorcommunicationservicelibrary/INetworkConnections/Re" +
            "startServiceConfigurationServiceResponse")]
        void RestartServiceConfigurationService();
    }
}

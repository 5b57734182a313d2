/*
 * Gives the client a typed proxy to the network connections service: each method forwards its
 * arguments unchanged to the channel that ClientBase opens for the binding and address given to
 * the constructor, and returns the service's answer as it arrives. Apart from that channel no
 * state is kept, so a failure in the channel shows up in whichever call is being made.
 */
namespace FenveRia.ViewModels.NetworkConnectionsServiceProxy {
    
    
    public class NetworkConnectionsClient : System.ServiceModel.ClientBase<FenveRia.ViewModels.NetworkConnectionsServiceProxy.INetworkConnections>, FenveRia.ViewModels.NetworkConnectionsServiceProxy.INetworkConnections {

        /// <summary>
        /// The caller chooses the binding and the endpoint address, so no endpoint is read from the
        /// configuration file.
        /// </summary>
        public NetworkConnectionsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public string[] GetComPortNames() {
            return base.Channel.GetComPortNames();
        }

        public string[] GetUSBDeviceNames() {
            return base.Channel.GetUSBDeviceNames();
        }

        public SensorCommunication.Contracts.LantronixEthernetDevice[] GetLocalLantronixEthernetIPAddresses() {
            return base.Channel.GetLocalLantronixEthernetIPAddresses();
        }

        public SensorCommunication.Contracts.LantronixEthernetDevice[] GetAllLantronixDeviceConfigs() {
            return base.Channel.GetAllLantronixDeviceConfigs();
        }

        /// <summary>
        /// Unlike the local lookup, this returns only addresses; GetRemoteLantronixEthernetDevice
        /// then fetches the full device for one of them.
        /// </summary>
        public string[] GetRemoteLantronixEthernetIPAddresses() {
            return base.Channel.GetRemoteLantronixEthernetIPAddresses();
        }

        public SensorCommunication.Contracts.LantronixEthernetDevice GetRemoteLantronixEthernetDevice(string IPAddressOfDevice) {
            return base.Channel.GetRemoteLantronixEthernetDevice(IPAddressOfDevice);
        }

        /// <summary>
        /// The device is found by its current IP address, and the service's true or false result is
        /// passed back unchanged.
        /// </summary>
        public bool ConfigureLantronixEthernetDevice(string CurrentIPAddress, SensorCommunication.Contracts.LantronixEthernetDevice NewConfiguration) {
            return base.Channel.ConfigureLantronixEthernetDevice(CurrentIPAddress, NewConfiguration);
        }

        public void AddRemoteLantronixEthernetDevice(SensorCommunication.Contracts.LantronixEthernetDevice LantronixDeviceToAdd) {
            base.Channel.AddRemoteLantronixEthernetDevice(LantronixDeviceToAdd);
        }

        public SensorCommunication.Contracts.EndpointConnectionSettings GetServerConfiguration() {
            return base.Channel.GetServerConfiguration();
        }

        public void SetServerConfiguration(SensorCommunication.Contracts.EndpointConnectionSettings updatedSettings) {
            base.Channel.SetServerConfiguration(updatedSettings);
        }

        public void RestartServiceConfigurationService() {
            base.Channel.RestartServiceConfigurationService();
        }
    }
}

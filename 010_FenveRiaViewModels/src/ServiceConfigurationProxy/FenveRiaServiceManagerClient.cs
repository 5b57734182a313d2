/*
 * A WCF client proxy for the service-manager contract. Every method hands its arguments to
 * base.Channel and returns whatever the service answers. ClientBase builds that channel from the
 * binding and address given to the constructor. Nothing here checks or changes a value, so
 * validation and the meaning of each bool result belong to the service. Communication and fault
 * exceptions from the channel reach the caller unchanged.
 */
namespace FenveRia.ViewModels.ServiceConfigurationProxy {
    
    
    public class FenveRiaServiceManagerClient : System.ServiceModel.ClientBase<FenveRia.ViewModels.ServiceConfigurationProxy.IFenveRiaServiceManager>, FenveRia.ViewModels.ServiceConfigurationProxy.IFenveRiaServiceManager {

        /// <summary>
        /// Binding and endpoint come from the caller, not from a configuration file. ClientBase
        /// opens the channel on the first call if Open was not called first.
        /// </summary>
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

        /// <summary>
        /// The username and password travel as plain strings in the call, so any protection in
        /// transit depends on the binding's security settings.
        /// </summary>
        public void SetUserNamesAndPasswords(string username, string password) {
            base.Channel.SetUserNamesAndPasswords(username, password);
        }

        /// <summary>
        /// The bool results of this call and of the Change and Save calls below are the service's
        /// own answers, passed back untouched.
        /// </summary>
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

        public bool SaveEventLogs(string fileName) {
            return base.Channel.SaveEventLogs(fileName);
        }
    }
}

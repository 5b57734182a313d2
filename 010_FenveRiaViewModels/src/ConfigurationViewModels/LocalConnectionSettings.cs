/*
 * Groups the database and network proxies with the connection types, addresses, ports and DNS
 * identities that go with them. It has no logic and sets no defaults, so the ints start at 0 and
 * the strings and proxies at null until a caller assigns them.
 */
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.NetworkConnectionsServiceProxy;
using FenveRia.ViewModels.Helpers;
using static HydroLinkProtocol.HydroLink;
using MVVMFramework;
using SensorCommunication.Contracts;
using System.Windows.Controls;
using System.Resources;
using Infralution.Localization.Wpf;
using FenveRia.ViewModels.Properties;
using FenveRia.ViewModels.XML;
namespace FenveRia.ViewModels.ConfigurationViewModels
{
    public class LocalConnectionSettings
    {
        public DataPersistenceClient DatabaseProxy { get; set; }

        public NetworkConnectionsClient NetworkProxy { get; set; }

        public LocalConnectionEndpointType ConnectionType { get; set; }

        public LocalConnectionEndpointType DatabaseLocalConnectionType { get; set; }

        public string DatabaseAddress { get; set; }

        public string SensorServerAddress { get; set; }

        public int DatabaseConnectionPort { get; set; }

        public int NetworkDiscoveryPort { get; set; }

        public int SensorCommunicationPort { get; set; }

        public string DNSIdentity { get; set; }

        public string DatabaseDNSIdentity { get; set; }
    }   
}

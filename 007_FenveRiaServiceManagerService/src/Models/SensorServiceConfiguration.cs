/*
 * Plain property bag for the service's HTTP ports, enable flags, relay settings, serial port
 * names, available ports and an error message. It has no constructor, so numbers start at zero and
 * flags at false.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.ServiceManagerService.Models
{
    public class SensorServiceConfiguration
    {
        public Int32 BasicHTTPNetworkDiscoveryPort { get; set; }
        public Int32 BasicHTTPSensorCommunicationPort { get; set; }
        public Boolean EnableBasicHTTP { get; set; }
        public Int32 WSHTTPNetworkDiscoveryPort { get; set; }
        public Int32 WSHTTPSensorCommunicationPort { get; set; }
        public String DNSIdentity { get; set; }
        public Boolean EnableWSHTTP { get; set; }
        public Boolean SerialPortRelayEnabled { get; set; }
        public Boolean EthernetRelayEnabled { get; set; }
        public String ControlSystemSerialPort { get; set; }
        public String SensorNetworkSerialPort { get; set; }
        public String EthernetRelayIPAddress { get; set; }
        public Int32 EthernetRelayPort { get; set; }
        public String EthernetRelaySensorNetworkPort { get; set; }
        /// <summary>
        /// Nothing initializes this list, so it stays null until a caller assigns one.
        /// </summary>
        public List<String> AvailableSerialPorts { get; set; }
        public String ErrorMessage { get; set; }
    }
}

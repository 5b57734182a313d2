/*
 * Holds lists of ports, devices and sensor configurations alongside the current selections, as
 * plain settable properties with no logic of their own.
 */
using System.Collections.Generic;
using SensorCommunication.Contracts;

namespace FenveRia.ServiceManagerService.Models
{
    public class IndexModel
    {
        public List<string> ComPorts { get; set; }
        public List<string> EthernetDevices { get; set; }
        public List<string> USBDevices { get; set; }
        public List<SensorConfiguration> SensorConfigurations { get; set; }
        public string SelectedNetwork { get; set; }
        public string SelectedComPort { get; set; }
        public string SelectedEthernetAdapter { get; set; }
        public string SelectedUSBDevice { get; set; }
        public string SelectedSensor { get; set; }
        public string SensorToWriteConfigTo { get; set; }

        /// <summary>
        /// Starts every list empty and three selection strings as empty text, but SelectedNetwork,
        /// SelectedSensor and SensorToWriteConfigTo are not set and stay null.
        /// </summary>
        public IndexModel()
        {
            SelectedComPort = string.Empty;
            SelectedEthernetAdapter = string.Empty;
            SelectedUSBDevice = string.Empty;
            ComPorts = new List<string>();
            EthernetDevices = new List<string>();
            USBDevices = new List<string>();
            SensorConfigurations = new List<SensorConfiguration>();
        }
    }
}

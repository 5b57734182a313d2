using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace FenveRia.Contracts
{
    /// <summary>
    /// Contains details about the connectivity interfaces available on the executing machine
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServiceLibrary")]
    public class SensorNetworks
    {
        /// <summary>
        /// This is a list of available serial ports available on the machine
        /// </summary>
        [DataMember]
        public List<String> SerialPortList { get; set; }

        /// <summary>
        /// This is a list of available USB (FTDI) device ports available on the machine
        /// </summary>
        [DataMember]
        public List<String> USBDeviceList { get; set; }

        /// <summary>
        /// This is a list of available IPv4 addresses that can accept connections from the FenveRia sensors available on the machine
        /// </summary>
        [DataMember]
        public List<String> IPAddressList { get; set; }
    }
}

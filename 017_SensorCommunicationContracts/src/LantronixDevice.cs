using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SensorCommunication.Contracts;

namespace SensorCommunication.Contracts
{
    /// <summary>
    /// A Ethernet relay device. IP Address and Port are mandatory fields. For Ethernet relay over the internet,
    /// DHCP determines whether the device uses DCHP or whether a static address exists on the network. When addressing
    /// an Ethernet relay on the internet, the static IP Address is the IP address of the DSL or Cable modem and the port
    /// number is the External Port that is forwarded to the Lantronix Ethernet Relay device.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class LantronixEthernetDevice : Adapter
    {
        /// <summary>
        /// Default constructor for a Lantronix Ethernet relay
        /// </summary>
        public LantronixEthernetDevice()
        {
            Address = "0.0.0.0";
            Port = 0;
            DHCP = true;
            Gateway = "0.0.0.0";
            // BaudRate holds an int code, not a rate in bits per second.
            BaudRate = 2;
        }

        /// <summary>
        ///  2 parameter constructor for a Lantronix Ethernet relay
        /// </summary>
        /// <param name="Address">
        /// Address can accept just an Address or a combinarion of an Address and Port.
        /// IP Address combined with the port seperated by a colon e.g.: 1.2.3.4:9940.
        /// </param>
        public LantronixEthernetDevice(string Address, bool UseDCHP)
        {
            string[] IpAndPort = Address.Split(':');
            this.Address = IpAndPort[0];
            if (IpAndPort.Length > 1)
            {
                Port = Convert.ToInt32(IpAndPort[1]);
            }
            else
            {
                Port = 0;
            }
            DHCP = UseDCHP;
            this.Gateway = "0.0.0.0";
            BaudRate = 2;
        }

        /// <summary>
        /// Overridden to Combine IP Address and Port number in "address:port" format.
        /// </summary>
        /// <returns>String in format "address:port" IP address combined with the port 
        /// separated by a colon when port number is not zero otherwise just the IP address is 
        /// returned.
        /// </returns>
        public override string ToString()
        {
            // A zero port is left out, so the output can be passed back to the two-parameter
            // constructor and give the same Address and Port.
            if (Port > 0)
            {
                return Address + ":" + Port.ToString();
            }
            return Address;
        }


    }

    /// <summary>
    /// Checks if two Lantronix Ethernet relays are equal.
    /// </summary>
    public class LantronixDeviceComparer : IEqualityComparer<LantronixEthernetDevice>
    {
        /// <summary>
        /// IP Address is used to check if the device is unique
        /// </summary>
        public bool Equals(LantronixEthernetDevice x, LantronixEthernetDevice y)
        {
            // Only Address is compared, so two relays on the same IP with different ports count as
            // one device. Both arguments and their Address must be non-null.
            return x.Address.Equals(y.Address);
        }

        /// <summary>
        /// Get hashcode for just IP Address property.
        /// </summary>
        /// <returns>"GetHashCode()" for the underlying IP address string</returns>
        public int GetHashCode(LantronixEthernetDevice obj)
        {
            // Must hash the same field that Equals compares, or hash-based collections will miss
            // duplicates.
            return obj.Address.GetHashCode();
        }
    }

}

/*
 * Entity row, read and written through RemoteNetworkEntities.Networks, holding one device's
 * address, DHCP flag, gateway and port.
 */
namespace SensorCommunication.DALayer
{
    using System;
    
    public class Network
    {
        public System.Guid NetworkID { get; set; }
        public string IPAddress { get; set; }
        public bool DHCP { get; set; }
        public string Gateway { get; set; }
        public long Port { get; set; }
    }
}

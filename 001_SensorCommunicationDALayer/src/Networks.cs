/*
 * Same shape as Network, but exposed through RemoteNetworkEntitiesEntities.Networks rather than
 * through the RemoteNetworkEntities context.
 */
namespace SensorCommunication.DALayer
{
    using System;
    
    public class Networks
    {
        public System.Guid NetworkID { get; set; }
        public string IPAddress { get; set; }
        public bool DHCP { get; set; }
        public string Gateway { get; set; }
        public long Port { get; set; }
    }
}

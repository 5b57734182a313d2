using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using SensorCommunication.Contracts;
using System.Net;
using System.Threading;
using System.Net.NetworkInformation;

namespace SensorCommunication.DALayer
{
    public class RemoteNetworkActions
    {
        /// <summary>
        /// UDP and TCP port the adapters listen on for discovery and configuration.
        /// </summary>
        private const int iPort = 30718;
        private const int IP_TIMEOUT = 10000;

        public static List<string> GetAllRemoteNetworkAddresses()
        {
            using (RemoteNetworkEntities rne = new RemoteNetworkEntities())
            {
                rne.Database.Connection.Open();
                List<string> listIPs = new List<string>();
                
                foreach (var ip in rne.Networks)
                {
                    listIPs.Add(ip.IPAddress);
                }
                return listIPs;
            }
        }

        public static void AddLantronixDevice(LantronixEthernetDevice LantronixDeviceToAdd)
        {
            using(RemoteNetworkEntities rne = new RemoteNetworkEntities())
            {
                rne.Database.Connection.Open();
                Network n = new Network();
                n.NetworkID = Guid.NewGuid();
                n.IPAddress = LantronixDeviceToAdd.Address;
                n.DHCP = LantronixDeviceToAdd.DHCP;
                n.Port = LantronixDeviceToAdd.Port;
                n.Gateway = LantronixDeviceToAdd.Gateway;
                
                rne.Networks.Add(n);
                rne.SaveChanges();
            }
        }

        /// <summary>
        /// Sends basic information for configuring an Lantronix EDS-Lite device
        /// </summary>
        /// <param name="CurrentIPAddress">Current IP address or host name of the device</param>
        /// <param name="NewSettings">Address, gateway, DHCP, port and baud rate to write to the device</param>
        /// <returns>True if configuration of device successfull</returns>
        public static bool ConfigureEthernetDevice(string CurrentIPAddress, LantronixEthernetDevice NewSettings)
        {
            // Fixed settings
            byte[] request = { 0, 0, 0, 248 };
            byte[] payload = new byte[256];
            byte[] response = new byte[256];
            byte[] szIPTemp = new byte[4];
            byte[] szGTWYTemp = new byte[4];
            TcpClient client = new TcpClient(AddressFamily.InterNetwork);
            NetworkStream stream;

            try
            {
                int iterator2;
                int qty;
                int i, j, l;

                IPAddress currentip;

                // A host name is resolved and its first address is used to connect.
                if (!IPAddress.TryParse(CurrentIPAddress, out currentip))
                {
                    currentip = Dns.GetHostAddresses(CurrentIPAddress)[0];
                }

                try
                {
                    IPAddress gatewayip;

                    if (!IPAddress.TryParse(NewSettings.Gateway, out gatewayip))
                    {
                        gatewayip = Dns.GetHostAddresses(NewSettings.Gateway)[0];
                        NewSettings.Gateway = gatewayip.ToString();
                    }
                }
                catch
                {
                    NewSettings.Gateway = "0.0.0.0";
                }


                // Connect to the configuration port 30718 dec
                client.Connect(currentip, iPort);

                // Configure stream and send request packet
                stream = client.GetStream();
                // Sends query 248 so the device returns its current configuration block.
                stream.Write(request, 0, request.Length);

                // Wait for data to be available - fail after 500*10ms expire
                j = 0;
                // Polls up to 500 times at 10 ms, about 5 seconds, before giving up.
                while (client.Client.Available < 1 && j++ < 500)
                    Thread.Sleep(10);

                // Only continue if data available
                if (client.Client.Available > 0)
                {
                    // Store count of bytes returned
                    l = client.Client.Available;

                    // Read data from socket
                    stream.Read(response, 0, (int)client.Client.Available);

                    // Check if device matches request type and return error if not
                    if (response[3] == 249)
                    {
                        // Convert string IP and Gateway to byte format
                        try
                        {
                            //if requested, we set DHCP
                            if (NewSettings.DHCP)
                            {
                                // An all-zero address tells the device to use DHCP; discovery
                                // reads it back the same way.
                                szIPTemp[0] = 0;
                                szIPTemp[1] = 0;
                                szIPTemp[2] = 0;
                                szIPTemp[3] = 0;
                            }
                            else
                            {
                                //we parse out the IP address from the lantronix config
                                iterator2 = NewSettings.Address.IndexOf(".");

                                // Parse IP Address
                                szIPTemp[0] = Convert.ToByte(NewSettings.Address.Substring(0, iterator2));
                                // Manual dotted-quad parsing; anything but four parts of 0-255
                                // throws and returns false.
                                qty = NewSettings.Address.IndexOf(".", iterator2 + 1);
                                szIPTemp[1] = Convert.ToByte(NewSettings.Address.Substring(iterator2 + 1, qty - iterator2 - 1));
                                iterator2 = qty;
                                qty = NewSettings.Address.IndexOf(".", iterator2 + 1);
                                szIPTemp[2] = Convert.ToByte(NewSettings.Address.Substring(iterator2 + 1, qty - iterator2 - 1));
                                szIPTemp[3] = Convert.ToByte(NewSettings.Address.Substring(qty + 1, NewSettings.Address.Length - qty - 1));
                            }

                            //we parse out the Gateway from the lantronix config
                            iterator2 = NewSettings.Gateway.IndexOf(".");
                            szGTWYTemp[0] = Convert.ToByte(NewSettings.Gateway.Substring(0, iterator2));
                            qty = NewSettings.Gateway.IndexOf(".", iterator2 + 1);
                            szGTWYTemp[1] = Convert.ToByte(NewSettings.Gateway.Substring(iterator2 + 1, qty - iterator2 - 1));
                            iterator2 = qty;
                            qty = NewSettings.Gateway.IndexOf(".", iterator2 + 1);
                            szGTWYTemp[2] = Convert.ToByte(NewSettings.Gateway.Substring(iterator2 + 1, qty - iterator2 - 1));
                            szGTWYTemp[3] = Convert.ToByte(NewSettings.Gateway.Substring(qty + 1, NewSettings.Gateway.Length - qty - 1));

                        }
                        catch { return false; }

                        // Copy existing configuration to variable
                        for (i = 0; i < l; i++)
                        {
                            // Rewrites only the fields below and copies every other byte, so
                            // unknown settings stay as read. Bytes 4-7 address, 16-19 gateway, 21
                            // baud code, 24-25 port little-endian; type byte 253 marks a write.
                            // Port 10001 gives 17 and 39. Only the l bytes received are sent back.
                            if (i == 3)
                                payload[3] = 253;
                            else if (i == 4)
                                payload[4] = szIPTemp[0];
                            else if (i == 5)
                                payload[5] = szIPTemp[1];
                            else if (i == 6)
                                payload[6] = szIPTemp[2];
                            else if (i == 7)
                                payload[7] = szIPTemp[3];
                            else if (i == 16)
                                payload[16] = szGTWYTemp[0];
                            else if (i == 17)
                                payload[17] = szGTWYTemp[1];
                            else if (i == 18)
                                payload[18] = szGTWYTemp[2];
                            else if (i == 19)
                                payload[19] = szGTWYTemp[3];
                            else if (i == 21)
                                payload[21] = Convert.ToByte(NewSettings.BaudRate);
                            else if (i == 24)
                                payload[24] = Convert.ToByte(NewSettings.Port % 256);
                            else if (i == 25)
                                payload[25] = Convert.ToByte(NewSettings.Port / 256);
                            else
                                payload[i] = response[i];
                        }

                        // Send config to device
                        stream.Write(payload, 0, l);

                    }	// Response type not valid
                    else {
                        // Closes early on a wrong reply type; on success the client is not closed
                        // here.
                        if (client.Client.Connected)
                            client.Client.Close();

                        // Return failure
                        return false;
                    }
                }	// No data available
                else
                {
                    if (client.Client.Connected)
                        client.Client.Close();

                    // Return failure
                    return false;
                }
               
                // Return success
                return true;
            }
            catch (Exception)
            {
                // Some other error occurred - return failure
                return false;
            }
            finally
            {
                client.Close();
            }
        }

        /// <summary>
        /// Looks for Lantronix EDS-Lite devices on the network to query their configuration
        /// </summary>
        /// <returns>List of all Lantronix units</returns>
        /// <remarks>
        /// This method looks for all Lantronix Ethernet Adapters on a local network
        /// </remarks>     
        public static List<LantronixEthernetDevice> GetAllLantronixDeviceConfigs()
        {
            // Older discovery on the global broadcast address with query 18; only the address from
            // bytes 10-13 of each reply is kept.
            List<LantronixEthernetDevice> adapters = new List<LantronixEthernetDevice>();
            Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            byte[] request = { 0, 0, 0, 18 };
            byte[] response = new byte[256];
            // Filled by ReceiveFrom with the sender of each reply.
            EndPoint ep = (EndPoint)new IPEndPoint(IPAddress.Any, 0);
            sock.EnableBroadcast = true;
            sock.ReceiveTimeout = 8000;

            int deadline;
            int i;

            IPEndPoint ip = new IPEndPoint(IPAddress.Broadcast, iPort);

            // Set initial to '0' for broadcast address
            for (i = 0; i < 4; i++)
                request[i++] = (byte)0;

            // Device discovery request is '18'
            request[3] = (byte)18;

            // Transmit broadcast packet
            sock.SendTo(request, (EndPoint)ip);

            // Set counter for 7 seconds from current time
            deadline = Environment.TickCount + 7000;

            // Wait for devices to respond (7 seconds, or 700 msec after last packet)
            while (Environment.TickCount < deadline || sock.Available > 0)
            {
                // Receiving only when data is waiting keeps the loop from blocking for the 8 s
                // receive timeout.
                if (sock.Available == 0)
                {
                    // Wait a bit for response to process
                    System.Threading.Thread.Sleep(2);
                    continue;
                }

                // Read response packet
                sock.ReceiveFrom(response, ref ep);

                // If it's a device response, add the address to the list of found devices
                if (response[3] == 19)
                {
                    // Reply type 19 carries the device address at bytes 10-13.
                    string szTemp = response[10].ToString() + "." + response[11].ToString() + "." + response[12].ToString() + "." + response[13].ToString();
                    LantronixEthernetDevice tempDevice = new LantronixEthernetDevice(szTemp, true);
                    adapters.Add(tempDevice);

                    // Reset timeout to 700 mSec after last packet
                    deadline = Environment.TickCount + 700;
                }
            }

            // Close open socket
            sock.Close();

            // Return list of devices found
            return adapters;
        }


        /// <summary>
        /// This function returns a list of all Lantronix devices on the local network
        /// </summary>
        /// <returns>A list of the devices that answered</returns>
        public static List<LantronixEthernetDevice> FindAdapters()
        {
            // Sends query 248 from every local IPv4 address so each network gets a broadcast.
            List<LantronixEthernetDevice> adapters = new List<LantronixEthernetDevice>();
            byte[] request = new byte[4];
            IPEndPoint iep = new IPEndPoint(IPAddress.Broadcast, iPort);
            // The loop steps by two and the array is already zero, so only byte 3 matters.
            for (int i = 0; i < 4; i++)
                request[i++] = (byte)0;

            request[3] = (byte)248;

            IPHostEntry iphe;

            List<UdpClient> udpClients;
            iphe = Dns.GetHostEntry(Dns.GetHostName());
            udpClients = new List<UdpClient>();

            try
            {
                //collect all active NIC cards on the computer and look for adpaters in each of them and
                //add that to the list
                foreach (IPAddress addr in iphe.AddressList)
                {
                    if (addr.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // Binding to the config port on each address fails if another program
                        // holds it; the catch then ends the search with what was found.
                        UdpClient udpClient = new UdpClient(new IPEndPoint(addr, iPort));
                        udpClients.Add(udpClient);
                        udpClient.EnableBroadcast = true;
                        udpClient.Client.ReceiveTimeout = IP_TIMEOUT;
                        udpClient.Send(request, request.Length, iep);
                    }
                }

                // Without an IPv4 address there is nothing to listen on; the catch below turns
                // this into an empty result.
                if (udpClients.Count == 0)
                {
                    throw new Exception("There are no IPv4 network interfaces available");
                }

                //start counting to know when to stop!
                DateTime start = DateTime.Now;
                // 10-second window; each reply pushes the start forward a second, so a busy
                // network listens longer.
                double secs = 10;
                while (DateTime.Now.Subtract(start) < TimeSpan.FromSeconds(secs))
                {
                    foreach (UdpClient client in udpClients)
                    {
                        if (client.Available > 0)
                        {
                            // iep is overwritten with the sender, so later sends would not go to
                            // broadcast.
                            byte[] response = client.Receive(ref iep);
                            if (response[3] == 249)
                            {
                                // Address is "ip:port" here, unlike SearchLocalNetwork, which
                                // stores the bare ip.
                                string szTemp = iep.ToString().Substring(0, iep.ToString().IndexOf(':'));
                                int port = response[25] * 256 + response[24];
                                szTemp = szTemp + ":" + port.ToString();
                                bool dhcp = false;
                                if (response[4] == 0 && response[5] == 0 && response[6] == 0 && response[7] == 0)
                                {
                                    dhcp = true;
                                }
                                LantronixEthernetDevice tempDevice = new LantronixEthernetDevice(szTemp, dhcp);
                                tempDevice.Address = szTemp;
                                tempDevice.DHCP = dhcp;
                                tempDevice.Port = port;
                                tempDevice.Gateway = response[16].ToString() + "." + response[17].ToString() + "." + response[18].ToString() + "." + response[19].ToString();
                                // Baud code is fixed at 2 and not read from the reply.
                                tempDevice.BaudRate = 2;
                                adapters.Add(tempDevice);
                                start = start.AddSeconds(1);
                            }
                        }
                    }
                }
            }
            catch
            {
                //Do nothing
            }
            finally
            {
                //regardless of success/failure we do some cleanup so we can listen for other broadcasts
                foreach (UdpClient c in udpClients)
                {
                    // Sockets must close so the port can be bound again by the next search.
                    c.Close();
                }
            }
            return adapters;
        }

        // Searches every local IPv4 network for devices
        public static List<LantronixEthernetDevice> SearchLocalNetwork()
        {
            // Per-interface search that also skips duplicates by address.
            List<LantronixEthernetDevice> foundAdapters = new List<LantronixEthernetDevice>();
            foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation address in card.GetIPProperties().UnicastAddresses)
                {
                    // Loopback is skipped since no adapter can answer there.
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address.Address))
                    {
                        //might through errors so do a try/catch... you never know
                        try
                        {
                            // Open UDP port
                            Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                            byte[] request = { 0, 0, 0, 0 };
                            byte[] response = new byte[256];

                            EndPoint ep = (EndPoint)new IPEndPoint(IPAddress.Any, 0);

                            //create a broadcast address
                            byte[] ipBytes = address.Address.GetAddressBytes();
                            // Forces the last octet to 255, which is the subnet broadcast only for
                            // /24 networks.
                            ipBytes[3] = 255;
                            IPAddress broadcastIp = new IPAddress(ipBytes);
                            sock.EnableBroadcast = true;
                            sock.ReceiveTimeout = 8000;
                            int deadline;
                            int i;

                            //we broadcast the request to the Lantronix Devices for all devices connected
                            IPEndPoint ip = new IPEndPoint(broadcastIp, iPort);

                            // Set initial to '0' for broadcast address
                            for (i = 0; i < 4; i++)
                                request[i++] = (byte)0;

                            // Device discovery request is '248'
                            request[3] = (byte)248;

                            // Transmit broadcast packet
                            sock.SendTo(request, (EndPoint)ip);

                            // Set counter for 7 seconds from current time
                            deadline = Environment.TickCount + 7000;

                            // Wait for devices to respond (7 seconds, or 700 msec after last packet)
                            while (Environment.TickCount < deadline || sock.Available > 0)
                            {
                                // Polling Available avoids blocking in ReceiveFrom; the loop also
                                // keeps draining after the deadline while data waits.
                                if (sock.Available == 0)
                                {
                                    // Wait a bit for response to process
                                    System.Threading.Thread.Sleep(2);
                                    continue;
                                }

                                // Read response packet
                                sock.ReceiveFrom(response, ref ep);

                                // If it's a device response, add the address to the list of found devices
                                if (response[3] == 249)
                                {
                                    // Strips the ":port" from the sender endpoint, keeping the ip.
                                    string szTemp = ep.ToString().Substring(0, ep.ToString().IndexOf(':'));
                                    // Port is little-endian at bytes 24-25: 17 and 39 give 10001.
                                    int port = response[25] * 256 + response[24];
                                    szTemp = szTemp + ":" + port.ToString();
                                    bool dhcp = false;
                                    // All-zero static address means the device is set to DHCP.
                                    if (response[4] == 0 && response[5] == 0 && response[6] == 0 && response[7] == 0)
                                    {
                                        dhcp = true;
                                    }
                                    //we're going to populate with lots of stuff.... why not?  its returned and free
                                    LantronixEthernetDevice tempDevice = new LantronixEthernetDevice(szTemp, dhcp);
                                    tempDevice.Address = szTemp.Split(':')[0];
                                    tempDevice.Port = port;
                                    tempDevice.DHCP = dhcp;
                                    tempDevice.Gateway = response[16].ToString() + "." + response[17].ToString() + "." + response[18].ToString() + "." + response[19].ToString();
                                    tempDevice.BaudRate = 2;

                                    //can't go adding random lantronix devices if they are on there... duh
                                    if (foundAdapters.FirstOrDefault(x => x.Address == tempDevice.Address) == null)
                                    {
                                        foundAdapters.Add(tempDevice);
                                    }
                                    // Reset timeout to 700 mSec after last packet
                                    deadline = Environment.TickCount + 700;
                                }
                            }

                            // Close open socket
                            sock.Close();
                        }
                        catch
                        {
                            //do nothing
                        }
                    }
                }
            }
            // Return list of devices found
            return foundAdapters;
        }

        /// <summary>
        /// Ultimately updates a device and a row within the database
        /// </summary>
        /// <param name="CurrentIPAddress"></param>
        /// <param name="NewSettings"></param>
        /// <returns></returns>
        public static bool UpdateLantronixDevice(string CurrentIPAddress, LantronixEthernetDevice NewSettings)
        {
            // The database row changes only after the device accepted the write.
            if (ConfigureEthernetDevice(CurrentIPAddress, NewSettings))
            {
                using (RemoteNetworkEntities rne = new RemoteNetworkEntities())
                {
                    rne.Database.Connection.Open();

                    // Row is found by the old address; if none matches, n is null and the next
                    // line throws.
                    Network n = rne.Networks.FirstOrDefault(x => x.IPAddress == CurrentIPAddress);
                    // NewSettings.Address is stored as requested.
                    n.IPAddress = NewSettings.Address;
                    n.Port = NewSettings.Port;
                    n.Gateway = NewSettings.Gateway;
                    n.DHCP= NewSettings.DHCP;

                    rne.SaveChanges();
                }

                return true;
            }
            return false;
        }

        public static void DeleteLantronixDevice(string IPAddressOfDevice)
        {
            using (RemoteNetworkEntities rne = new RemoteNetworkEntities())
            {
                rne.Database.Connection.Open();
                // With no match, Remove gets null and throws.
                Network n = rne.Networks.FirstOrDefault(x => x.IPAddress == IPAddressOfDevice);
                rne.Networks.Remove(n);
                rne.SaveChanges();
            }
        }

        public static LantronixEthernetDevice GetLantronixEthernetDevice(string IPAddressOfDevice)
        {
            using (RemoteNetworkEntities rne = new RemoteNetworkEntities())
            {
                rne.Database.Connection.Open();

                // With no match, n is null and reading its fields throws.
                Network n = rne.Networks.FirstOrDefault(x => x.IPAddress == IPAddressOfDevice);

                LantronixEthernetDevice led = new LantronixEthernetDevice();
                led.Address = n.IPAddress;
                led.DHCP = n.DHCP;
                led.Port = n.Port;
                led.Gateway = n.Gateway;
                return led;
            }
        }
    }
}

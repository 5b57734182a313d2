// Stands in for a Lantronix Ethernet serial server's management port (UDP and TCP 30718), as
// 001 RemoteNetworkActions queries and configures it. Run only inside a network namespace.
// Usage: LantronixDevice --address A.B.C.D --gateway A.B.C.D --port N (the serial data port)
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LantronixDevice
{
    class Program
    {
        const int ManagementPort = 30718;
        // Configuration block: byte 3 type, 4-7 address (all zero = DHCP), 16-19 gateway,
        // 21 baud code, 24-25 data port little-endian.
        static byte[] block = new byte[30];
        static byte[] address;

        static void Main(string[] args)
        {
            address = IPAddress.Parse(Arg(args, "--address")).GetAddressBytes();
            Array.Copy(address, 0, block, 4, 4);
            Array.Copy(IPAddress.Parse(Arg(args, "--gateway")).GetAddressBytes(), 0, block, 16, 4);
            int port = int.Parse(Arg(args, "--port"));
            block[21] = 2;
            block[24] = (byte)(port % 256);
            block[25] = (byte)(port / 256);

            var udp = new UdpClient(new IPEndPoint(IPAddress.Any, ManagementPort));
            var tcp = new TcpListener(IPAddress.Any, ManagementPort);
            tcp.Start();
            new Thread(() => ServeTcp(tcp)) { IsBackground = true }.Start();
            Console.WriteLine("ready");
            while (true)
            {
                IPEndPoint sender = null;
                byte[] query = udp.Receive(ref sender);
                byte[] reply = Reply(query);
                if (reply != null)
                    udp.Send(reply, reply.Length, sender);
            }
        }

        static string Arg(string[] args, string name)
        {
            return args[Array.IndexOf(args, name) + 1];
        }

        // Query 248 gets the configuration block (type 249); query 18 gets type 19 with the address at 10-13.
        static byte[] Reply(byte[] query)
        {
            if (query.Length < 4)
                return null;
            lock (block)
            {
                if (query[3] == 248)
                {
                    byte[] reply = (byte[])block.Clone();
                    reply[3] = 249;
                    return reply;
                }
                if (query[3] == 18)
                {
                    byte[] reply = new byte[30];
                    reply[3] = 19;
                    Array.Copy(address, 0, reply, 10, 4);
                    return reply;
                }
            }
            return null;
        }

        // A TCP client reads the block (query 248), then writes it back as type 253, which is stored.
        static void ServeTcp(TcpListener tcp)
        {
            while (true)
            {
                using (TcpClient client = tcp.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[256];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (n >= 26 && buffer[3] == 253)
                        {
                            lock (block)
                                Array.Copy(buffer, 4, block, 4, 22);
                            break;
                        }
                        byte[] reply = Reply(buffer);
                        if (reply != null)
                            stream.Write(reply, 0, reply.Length);
                    }
                }
            }
        }
    }
}

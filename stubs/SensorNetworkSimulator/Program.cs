// Stand-in for a network of HydroLink moisture sensors behind an Ethernet serial server: a TCP
// port on 127.0.0.1 that answers HydroLink frames (012 HydroLink.cs describes the layout) for the
// sensors it holds, the way 016's Sensor class expects.
//
//   SensorNetworkSimulator [--port N] [--sensor "ADDRESS,ID,NAME,FIRMWARE,PRODUCTTYPE"]...
//
// --port defaults to 10001; --port 0 takes a free port. The chosen port is printed as
// "Listening on 127.0.0.1:<port>". Without --sensor one sensor is simulated:
// "1,SIM00001,Sensor 1,HS0102 v2.14,64".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HydroLinkProtocol;

namespace SensorNetworkSimulator
{
    class Program
    {
        static readonly Encoding FrameText = Encoding.GetEncoding(28591);
        static readonly List<SimulatedSensor> sensors = new List<SimulatedSensor>();

        static void Main(string[] args)
        {
            int port = 10001;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = Convert.ToInt32(args[i + 1]);
                else if (args[i] == "--sensor")
                    sensors.Add(new SimulatedSensor(args[i + 1].Split(',')));
            }
            if (sensors.Count == 0)
                sensors.Add(new SimulatedSensor("1,SIM00001,Sensor 1,HS0102 v2.14,64".Split(',')));

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            foreach (SimulatedSensor sensor in sensors)
                Console.WriteLine("Sensor " + sensor.Address + ": " + sensor.Describe());
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Answers every good frame from one connection. Frames with a bad checksum, and frames
        /// to an address no sensor holds, get no answer.
        /// </summary>
        static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                HydroLinkFrameDecoder decoder = new HydroLinkFrameDecoder();
                byte[] buffer = new byte[1024];
                int count;
                try
                {
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            HydroLinkFrame request = decoder.Add(buffer[i]);
                            decoder.ChecksumFailed = false;
                            if (request == null)
                                continue;
                            byte[] reply;
                            lock (sensors)
                            {
                                SimulatedSensor sensor = sensors.FirstOrDefault(x => x.Address == request.Address);
                                if (sensor == null)
                                    continue;
                                char type;
                                string data = sensor.Answer(request.Type, request.Command, FrameText.GetString(request.Data), out type);
                                reply = HydroLinkFrame.Encode(request.Address, request.Number, type, request.Command, FrameText.GetBytes(data));
                            }
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using HydroLinkProtocol;

namespace FenveRia.Tests
{
    /// <summary>
    /// Runs the SensorNetworkSimulator stand-in on a free port of 127.0.0.1 for as long as the
    /// fixture lives: Sensor1 and Sensor5, or (in a subclass) the sensors given to the base
    /// constructor as "ADDRESS,ID,NAME,FIRMWARE,PRODUCTTYPE".
    /// </summary>
    public class SimulatorFixture : IDisposable
    {
        public const string Sensor1 = "1,SIM00001,Sensor 1,HS0102 v2.14,64";
        public const string Sensor5 = "5,SIM00005,Bin 5,HS0089 v1.30,32";

        readonly Process simulator;

        public int Port { get; private set; }

        public string Address { get { return "127.0.0.1:" + Port; } }

        public SimulatorFixture() : this(Sensor1, Sensor5)
        {
        }

        protected SimulatorFixture(params string[] Sensors)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SensorNetworkSimulator.exe");
            string arguments = "--port 0";
            foreach (string sensor in Sensors)
                arguments += " --sensor \"" + sensor + "\"";
            bool mono = Type.GetType("Mono.Runtime") != null;
            simulator = Process.Start(new ProcessStartInfo
            {
                FileName = mono ? "mono" : exe,
                Arguments = mono ? "\"" + exe + "\" " + arguments : arguments,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // First line: "Listening on 127.0.0.1:<port>"
            string line = simulator.StandardOutput.ReadLine();
            Port = Convert.ToInt32(line.Substring(line.LastIndexOf(':') + 1));
        }

        /// <summary>
        /// The settings of an ETHERNET link to address.
        /// </summary>
        public static HydroLink.CommObject Ethernet(string address)
        {
            return new HydroLink.CommObject { Address = address, InterfaceType = HydroLink.IfaceType.ETHERNET, BaudRate = HydroLink.BaudRate.BAUD_9600 };
        }

        /// <summary>
        /// A HydroLink frame: STX, address, transaction number 0, type, parameter and data, ETX, checksum.
        /// </summary>
        public static byte[] Frame(int address, string typeAndParameter, bool badChecksum = false)
        {
            var body = new List<byte> { (byte)(0x40 + address), 0x40, 0x40 };
            body.AddRange(Encoding.ASCII.GetBytes(typeAndParameter));
            byte checksum = (byte)(body.Aggregate(0, (x, b) => x ^ b) ^ (badChecksum ? 1 : 0));
            return new byte[] { 2 }.Concat(body).Concat(new byte[] { 3, (byte)(0x40 + (checksum >> 4)), (byte)(0x40 + (checksum & 15)) }).ToArray();
        }

        /// <summary>
        /// An open ETHERNET link to the simulator.
        /// </summary>
        public HydroLink OpenLink()
        {
            HydroLink link = new HydroLink(Ethernet(Address));
            link.OpenChannel();
            return link;
        }

        public void Dispose()
        {
            try
            {
                simulator.Kill();
                simulator.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}

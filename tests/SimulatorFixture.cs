using System;
using System.Diagnostics;
using System.IO;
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
        /// An open ETHERNET link to the simulator.
        /// </summary>
        public HydroLink OpenLink()
        {
            HydroLink link = new HydroLink(new HydroLink.CommObject { Address = Address, InterfaceType = HydroLink.IfaceType.ETHERNET, BaudRate = HydroLink.BaudRate.BAUD_9600 });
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

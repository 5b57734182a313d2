using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml;
using Dalvevio.Cryptography;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// The built programs that tests run as processes of their own.
    /// </summary>
    public static class Programs
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(Programs).Assembly.Location) + "/";

        /// <summary>
        /// mono-service's arguments that run the service program in the foreground, with a lock file of its own.
        /// </summary>
        public static string MonoService(string exe)
        {
            return "--no-daemon -l:" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock") + " -d:" + Dir + " " + Dir + exe;
        }

        /// <summary>
        /// A channel to a service's BasicHttp endpoint.
        /// </summary>
        public static T Client<T>(string url)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            return new ChannelFactory<T>(binding, new EndpointAddress(url)).CreateChannel();
        }

        /// <summary>
        /// Calls until a program that is still starting answers: up to retries more times, waiting ms between.
        /// </summary>
        public static T Retry<T>(Func<T> call, int retries, int ms)
        {
            for (int i = 0; ; i++)
            {
                try { return call(); }
                catch (Exception) when (i < retries) { Thread.Sleep(ms); }
            }
        }
    }

    /// <summary>
    /// The folder of the services' settings files and the database, and what tests read from those files.
    /// </summary>
    public static class SettingsFiles
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dalvevio", "FenveRia_NET");

        public static string Node(string file, string xpath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.SelectSingleNode(xpath).InnerText;
        }

        /// <summary>
        /// The account's password under root, decrypted with the file's salt as the services do.
        /// </summary>
        public static string DecryptedPassword(string file, string root)
        {
            byte[] salt = Encoding.UTF8.GetBytes(Node(file, root + "/Accounts/Salt"));
            return StringCryptography.DecryptStringWithSalt(Node(file, root + "/Accounts/Password"), salt).ToInsecureString();
        }
    }

    /// <summary>
    /// The Lantronix search broadcasts, so its tests run the programs in a network namespace of their
    /// own, with a veth pair holding the given address. A port of the test's 127.0.0.1 is forwarded to
    /// the programs' inside: a thread moved there makes each inner connection. Dispose stops it all.
    /// </summary>
    public class NetworkNamespace : IDisposable
    {
        [DllImport("libc")]
        static extern int setns(int fd, int nstype);
        [DllImport("libc")]
        static extern int open(string path, int flags);

        readonly string name;
        readonly List<Process> programs = new List<Process>();
        readonly List<TcpListener> forwarders = new List<TcpListener>();

        public NetworkNamespace(string prefix, string address)
        {
            name = prefix + "-" + Process.GetCurrentProcess().Id;
            try
            {
                foreach (string command in new[] { "netns add " + name, "-n " + name + " link set lo up", "-n " + name + " link add v0 type veth peer name v1", "-n " + name + " addr add " + address + " dev v0", "-n " + name + " link set v0 up", "-n " + name + " link set v1 up" })
                {
                    Process ip = Process.Start(new ProcessStartInfo("ip", command) { UseShellExecute = false });
                    ip.WaitForExit();
                    Assert.Equal(0, ip.ExitCode);
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Starts a program inside; its output can be read.
        /// </summary>
        public Process Start(string program)
        {
            Process process = Process.Start(new ProcessStartInfo("ip", "netns exec " + name + " " + program) { UseShellExecute = false, RedirectStandardOutput = true });
            programs.Add(process);
            return process;
        }

        /// <summary>
        /// Forwards the test's 127.0.0.1:outerPort (0 for a free one) to 127.0.0.1:innerPort inside, and gives the outer port.
        /// </summary>
        public int Forward(int outerPort, int innerPort)
        {
            TcpListener forwarder = new TcpListener(IPAddress.Loopback, outerPort);
            forwarder.Start();
            forwarders.Add(forwarder);
            new Thread(() =>
            {
                setns(open("/run/netns/" + name, 0), 0x40000000);
                while (true)
                {
                    TcpClient outer, inner = new TcpClient();
                    try { outer = forwarder.AcceptTcpClient(); } catch (Exception) { return; }
                    try { inner.Connect(IPAddress.Loopback, innerPort); } catch (SocketException) { outer.Close(); continue; }
                    outer.GetStream().CopyToAsync(inner.GetStream());
                    inner.GetStream().CopyToAsync(outer.GetStream());
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)forwarder.LocalEndpoint).Port;
        }

        public void Dispose()
        {
            forwarders.ForEach(f => f.Stop());
            programs.ForEach(p => { if (!p.HasExited) { p.Kill(); p.WaitForExit(); } });
            Process.Start(new ProcessStartInfo("ip", "netns del " + name) { UseShellExecute = false }).WaitForExit();
        }
    }
}

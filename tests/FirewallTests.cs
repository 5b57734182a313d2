/*
 * Checks the command lines that the netsh-based firewall helpers issue. It points NETSH_LOG at a
 * temporary file that the netsh stub appends to, then adds one port exception and removes another.
 * The log must then hold exactly those two calls, in call order.
 */
using System;
using System.IO;
using Dalvevio.NetworkConfiguration;
using Xunit;

namespace FenveRia.Tests
{
    public class FirewallTests
    {
        [Fact]
        public void FirewallRulesCallNetshWithPortAndRuleName()
        {
            // stubs/netsh (on PATH) logs each call's arguments as one line.
            string log = Path.GetTempFileName();
            // The previous value is kept so the finally block can restore it and leave the process
            // environment as it was.
            string oldLog = Environment.GetEnvironmentVariable("NETSH_LOG");
            Environment.SetEnvironmentVariable("NETSH_LOG", log);
            try
            {
                FirewallConfigurationNetsh.AddFirewallExceptionForPort(8732, "Dalvevio Sensor Networks Port");
                FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(8775, "Dalvevio FenveRia Service Configuration Service (WS Http)");

                string[] lines = File.ReadAllLines(log);
                // Exactly two lines also shows that each helper ran netsh once.
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("advfirewall firewall add rule name=Dalvevio Sensor Networks Port dir=in action=allow protocol=TCP", lines[0]);
                Assert.EndsWith("localport=8732", lines[0]);
                // Only the start and the trailing localport of each line are checked, so arguments
                // between them may vary without failing the test.
                Assert.StartsWith("advfirewall firewall delete rule name=Dalvevio FenveRia Service Configuration Service (WS Http) ", lines[1]);
                Assert.EndsWith("localport=8775", lines[1]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("NETSH_LOG", oldLog);
                File.Delete(log);
            }
        }
    }
}

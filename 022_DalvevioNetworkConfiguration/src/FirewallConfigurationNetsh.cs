/*
 * Adds or deletes a firewall rule by starting netsh with arguments built from the rule name and
 * port, then waiting for it to exit.
 */
using System.Diagnostics;

namespace Dalvevio.NetworkConfiguration
{
    /// <summary>
    /// Opens and closes inbound TCP ports in the Windows firewall through netsh.
    /// </summary>
    public class FirewallConfigurationNetsh
    {
        public static void AddFirewallExceptionForPort(int port, string ruleName)
        {
            RunNetsh("advfirewall firewall add rule name=\"" + ruleName + "\" dir=in action=allow protocol=TCP localport=" + port);
        }

        public static void RemovePortExceptionFromFirewall(int port, string ruleName)
        {
            // Deletes only the rule that matches this name and port, so pass the same pair that
            // was used when adding it.
            RunNetsh("advfirewall firewall delete rule name=\"" + ruleName + "\" protocol=TCP localport=" + port);
        }

        private static void RunNetsh(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("netsh", arguments);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            using (Process process = Process.Start(startInfo))
            {
                // Blocks until netsh finishes. Its exit code and output are not read.
                process.WaitForExit();
            }
        }
    }
}

using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace FenveRia.ViewModels.Helpers
{
    /// <summary>
    /// Accepts the server certificate with the given subject name (the services' test certificate)
    /// even though it does not chain to a trusted root; every other certificate is checked as usual.
    /// </summary>
    public static class PermissiveCertificatePolicy
    {
        public static void Enact(string subjectName)
        {
            ServicePointManager.ServerCertificateValidationCallback =
                (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) =>
                    errors == SslPolicyErrors.None || (certificate != null && certificate.Subject == subjectName);
        }
    }
}

/*
 * Builds preconfigured WCF bindings: one with WS message-level security using user name
 * credentials, and one plain basic HTTP binding. Both use the same timeouts: a 23-hour send
 * timeout, an unbounded receive timeout, and two minutes each to open and close. Both also accept
 * messages up to Int32.MaxValue bytes.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace FenveRia.ViewModels.Helpers
{
    /// <summary>
    /// A static class providing the functionality to create
    /// wcf bindings.
    /// </summary>
    public static class BindingHelper
    {

        /// <summary>
        /// Create a generic binding with WS Standards and message security.
        /// </summary>
        /// <returns>A new WSHttpBinding</returns>
        public static WSHttpBinding CreateSecureMessageBinding()
        {
            // Message mode secures each SOAP message rather than the transport, so clients must
            // attach a user name and password. Transport credential type None means HTTP itself
            // carries no authentication.
            var binding = new WSHttpBinding(SecurityMode.Message)
            {
                SendTimeout = new TimeSpan(23, 00, 00),
                ReceiveTimeout = TimeSpan.MaxValue,
                OpenTimeout = new TimeSpan(00, 02, 00),
                CloseTimeout = new TimeSpan(00, 02, 00),
                MaxReceivedMessageSize = Int32.MaxValue,
                Security =
                    {
                        Message =
                        {
                            ClientCredentialType = MessageCredentialType.UserName
                        },
                        Transport =
                        {
                            ClientCredentialType =
                                HttpClientCredentialType.None
                        }
                    }
            };
            return binding;
 
        } 
      
        /// <summary>
        /// Builds an unsecured binding with the same timeouts and size limit as the secure one.
        /// </summary>
        public static BasicHttpBinding CreateBasicBinding()
        {
            var binding = new BasicHttpBinding()
            {
                SendTimeout = new TimeSpan(23, 00, 00),
                ReceiveTimeout = TimeSpan.MaxValue,
                OpenTimeout = new TimeSpan(00, 02, 00),
                CloseTimeout = new TimeSpan(00, 02, 00),
            };

            // Lifts the received size limit from the WCF default of 65,536 bytes so large replies
            // are not rejected.
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            return binding;

        } 
    }
}

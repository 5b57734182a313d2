using System.Linq;
using System.Runtime.Serialization;

namespace FenveRia.Contracts
{
    /// <summary>
    /// This class contains information regarding any new or currently connected WCF endpoints
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServiceLibrary",Name="EndpointConnectionSettings")]
    public class EndpointConnectionSettings
    {
        /// <summary>
        /// True if BasicHttpBinding endpoint connectivity is enabled, False if WSHttpBinding is enabled
        /// </summary>
        [DataMember]
        public bool BasicHttpConnectionEnabled { get; set; }

        /// <summary>
        /// The port number to use for the DatabaseService BasicHttpBinding endpoint
        /// </summary>
        [DataMember]
        public int BasicHttpDatabaseServicePort { get; set; }

        /// <summary>
        /// True if WSHttpBinding endpoint connectivity is enabled, False if BasicHttpBinding is enabled
        /// </summary>
        [DataMember]
        public bool WSHttpConnectionEnabled { get; set; }

        /// <summary>
        /// The port number to use for the DatabaseService WSHttpBinding endpoint
        /// </summary>
        [DataMember]
        public int WSHttpDatabaseServicePort { get; set; }

        /// <summary>
        /// The endpoint identity.
        /// When using ActiveDirectory authentication this is the DNS entry for the server
        /// When using Certificate authentication this is the Common Subject Name (CN) from the certificate
        /// </summary>
        [DataMember]
        public string DNSIdentity { get; set; }

        /// <summary>
        /// When using the Username and Password authentication feature this contains the UserName property.
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// When using the UsernameAndPassword authentication this contains the Password property.  This is NOT encrypted
        /// </summary>
        [DataMember]
        public string Password { get; set; }
    }
}

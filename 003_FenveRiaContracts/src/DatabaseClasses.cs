using System;
using System.Linq;
using System.Runtime.Serialization;

namespace FenveRia.Contracts
{
    /// <summary>
    /// A class that describes a Company
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServiceLibrary")]
    public class Company
    {
        /// <summary>
        /// The unique ID of the company
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// The name of the company
        /// </summary>
        [DataMember]
        public string CompanyName { get; set; }

        /// <summary>
        /// Common representation of the class
        /// </summary>
        /// <returns>The class's CompanyName as a string</returns>
        public override string ToString()
        {
            // Returns null when CompanyName has not been set, which shows as a blank item when
            // companies are bound to a list.
            return CompanyName;
        }
    }

    /// <summary>
    /// A class that describes a Site related to a specific Company 
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServiceLibrary")]
    public class Site
    {
        /// <summary>
        /// The unique identifier for this object
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// The company Guid that this site relates to
        /// </summary>
        [DataMember]
        public Guid CompanyID { get; set; }
        
        /// <summary>
        /// The name of this site (generally relating to a physical site location)
        /// </summary>
        [DataMember]
        public string SiteName { get; set; }

        /// <summary>
        /// The building name or number for this company location
        /// </summary>
        [DataMember]
        public string AddressLine1 { get; set; }

        /// <summary>
        /// The first line of the street address for this company location
        /// </summary>
        [DataMember]
        public string AddressLine2 { get; set; }

        /// <summary>
        /// The second line of the street address for this company location
        /// </summary>
        [DataMember]
        public string AddressLine3 { get; set; }

        /// <summary>
        /// The county name for this company location
        /// </summary>
        [DataMember]
        public string County { get; set; }

        /// <summary>
        /// The country name for this company location
        /// </summary>
        [DataMember]
        public string Country { get; set; }

        /// <summary>
        /// The post code for this company location
        /// </summary>
        [DataMember]
        public string PostCode { get; set; }

        /// <summary>
        /// The person responsible for this company site location
        /// </summary>
        [DataMember]
        public string SiteContactName { get; set; }

        /// <summary>
        /// The telephone number of the contact person for this site
        /// </summary>
        [DataMember]
        public string TelephoneNumber { get; set; }

        /// <summary>
        /// The e-mail address of the contact person for this site
        /// </summary>
        [DataMember]
        public string EmailAddress { get; set; }

        /// <summary>
        /// The last logged or entered IP address for this site's server
        /// </summary>
        [DataMember]
        public string Host { get; set; }

        /// <summary>
        /// The last used port number for sensor communication
        /// </summary>
        [DataMember]
        public string Port { get; set; }

        /// <summary>
        /// If this was the last connected/entered endpoint, it will contain True if BasicHttpBinding was used for connections to the server
        /// </summary>
        [DataMember]
        public bool BasicHttpConnectionEnabled { get; set; }

        /// <summary>
        /// If this was the last connected/entered endpoint, it will contain True if WSHttpBinding was used for connections to the server
        /// </summary>
        [DataMember]
        public bool WSHttpConnectionEnabled { get; set; }

        /// <summary>
        /// The BasicHttpBinding port that is used for Network Discover communications from the admin client to the server
        /// </summary>
        [DataMember]
        public int BasicHttpNetworkDiscoveryPort { get; set; }

        /// <summary>
        /// The WSHttpBinding port that is used for Network Discover communications from the admin client to the server
        /// </summary>
        [DataMember]
        public int WSHttpNetworkDiscoveryPort { get; set; }

        /// <summary>
        /// The BasicHttpBinding port that is used to communicate with the sensors for calibration and software deployment operations
        /// </summary>
        [DataMember]
        public int BasicHttpSensorCommunicationPort { get; set; }

        /// <summary>
        /// The WSHttpBinding port that is used to communicate with the sensors for calibration and software deployment operations
        /// </summary>
        [DataMember]
        public int WSHttpSensorCommunicationPort { get; set; }

        /// <summary>
        /// The endpoint identity.
        /// When using ActiveDirectory authentication this is the DNS entry for the server
        /// When using Certificate authentication this is the Common Subject Name (CN) from the certificate
        /// </summary>
        [DataMember]
        public string DNSIdentity { get; set; }

        /// <summary>
        /// Common representation of the class
        /// </summary>
        /// <returns>The class's SiteName as a string</returns>
        public override string ToString()
        {
            // Returns null when SiteName has not been set, so an unnamed site shows as a blank
            // item in any list that displays sites.
            return SiteName;
        }
    }

    /// <summary>
    /// An object describing a system user
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServiceLibrary")]
    public class User
    {
        /// <summary>
        /// The unique ID for this object
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// The username associated with this user object
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// The unencrypted password for this user object
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Integer value describing the permission level for the user object
        /// </summary>
        [DataMember]
        public int AccessLevel { get; set; }
    }
}

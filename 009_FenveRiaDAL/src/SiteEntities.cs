/*
 * Entity for a customer site. It holds the site's name, postal and contact details, network
 * endpoint settings and the sensors installed there. CompanyID links it to its owning
 * CompanyEntities. SiteRepository copies it into a Site contract object by common properties.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.DAL
{
    public partial class SiteEntities
    {
        /// <summary>
        /// The sensor collection starts as an empty HashSet, so sensors can be added to a new site
        /// without a null check.
        /// </summary>
        public SiteEntities()
        {
            this.SensorEntities = new HashSet<SensorEntities>();
        }

        public System.Guid ID { get; set; }
        /// <summary>
        /// CompanyID is the key that SiteRepository matches against a company's ID when it searches
        /// by company name.
        /// </summary>
        public System.Guid CompanyID { get; set; }
        public string SiteName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string County { get; set; }
        public string Country { get; set; }
        public string PostCode { get; set; }
        public string SiteContactName { get; set; }
        public string TelephoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public string Host { get; set; }
        /// <summary>
        /// Port is stored as text, while the discovery and communication ports below are nullable
        /// ints.
        /// </summary>
        public string Port { get; set; }
        public string DNSIdentity { get; set; }
        /// <summary>
        /// These nullable flags and ports allow each binding's settings to be left unset as null.
        /// </summary>
        public Nullable<bool> BasicHttpConnectionEnabled { get; set; }
        public Nullable<bool> WSHttpConnectionEnabled { get; set; }
        public Nullable<int> BasicHttpNetworkDiscoveryPort { get; set; }
        public Nullable<int> WSHttpNetworkDiscoveryPort { get; set; }
        public Nullable<int> BasicHttpSensorCommunicationPort { get; set; }
        public Nullable<int> WSHttpSensorCommunicationPort { get; set; }
        
        public virtual CompanyEntities CompanyEntities { get; set; }
        public virtual ICollection<SensorEntities> SensorEntities { get; set; }
    }
}

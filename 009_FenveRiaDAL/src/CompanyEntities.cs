/*
 * Entity for a company, with a Guid key, a name and the collection of its sites, which starts
 * empty.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.DAL
{
    public partial class CompanyEntities
    {
        public CompanyEntities()
        {
            this.SiteEntities = new HashSet<SiteEntities>();
        }

        public System.Guid ID { get; set; }
        public string CompanyName { get; set; }

        public virtual ICollection<SiteEntities> SiteEntities { get; set; }
    }
}

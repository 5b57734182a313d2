/*
 * Repository for sites that looks them up by company name. It first resolves the company and then
 * filters sites by that company's ID. GetSite returns a detached Site contract object, and
 * SearchByCompanyName returns a deferred query over this repository's set.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
using FenveRia.Contracts;

namespace FenveRia.DAL
{
    public class SiteRepository : Repository<SiteEntities>
    {
        public SiteRepository(DbContext Context): base(Context)
        {
        }
        /// <summary>
        /// Returns null when either the company or the site under that company is not found. A site
        /// name is matched only within the named company.
        /// </summary>
        public Site GetSite(String SiteName, String CompanyName)
        {
            // The cast requires this repository's context to be a FenveRiaDBEntities, otherwise it
            // throws InvalidCastException.
            CompanyRepository Companies = new CompanyRepository((FenveRiaDBEntities)DataContext);
            // Takes the first company whose CompanyName matches; CompanyRepository prevents
            // duplicate names only on insert through it.
            CompanyEntities comp = Companies.SearchFor(x => x.CompanyName == CompanyName).FirstOrDefault();
            if (comp == null)
                return (null);
            SiteEntities OurEntity = SearchFor(x => x.SiteName == SiteName && x.CompanyID == comp.ID).FirstOrDefault();
            if (OurEntity != null)
            {
                Site OurObject = new Site();
                // Fills a new Site from the entity with HelperClasses.Copy.CopyCommonProperties,
                // so the caller gets a contract object rather than the entity.
                HelperClasses.Copy.CopyCommonProperties<SiteEntities, Site>(OurEntity, ref OurObject);
                return (OurObject);
            }
            return (null);
        }

        /// <summary>
        /// Resolves the company in its own short-lived FenveRiaDBEntities context, separate from
        /// this repository's context. It then returns a query over this repository's DatabaseSet
        /// filtered by that company's ID. An unknown company name gives null rather than an empty
        /// query. The filter runs only when the result is enumerated.
        /// </summary>
        public IQueryable<SiteEntities> SearchByCompanyName(string CompanyName)
        {
            using (FenveRiaDBEntities context = new FenveRiaDBEntities())
            {
                CompanyEntities Company = context.CompanyEntities.FirstOrDefault(x => x.CompanyName == CompanyName);
                if (Company != null)
                    return (DatabaseSet.Where(x => x.CompanyID == Company.ID));
                return null;
            }
        }
    }
}

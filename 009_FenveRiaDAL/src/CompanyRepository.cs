/*
 * Repository for companies that refuses to insert a second company with the same name.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
namespace FenveRia.DAL
{
    public class CompanyRepository : Repository<CompanyEntities>
    {
        public CompanyRepository(DbContext Context): base(Context)
        {
        }

        /// <summary>
        /// Looks for an existing company with the same CompanyName. A match makes Insert throw
        /// ArgumentException; otherwise the entity goes on to base.Insert.
        /// </summary>
        public override void Insert(CompanyEntities entity) 
        {
            var ret = SearchFor(x => x.CompanyName == entity.CompanyName).FirstOrDefault();
            if (ret == null)
                base.Insert(entity);
            else
                throw (new ArgumentException("Company name already exists"));
        }
    }
}

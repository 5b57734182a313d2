/*
 * Repository for users that refuses to insert a second user with the same UserName.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
namespace FenveRia.DAL
{
    public class UserRepository: Repository<UserEntities>
    {
        public UserRepository(DbContext Context): base(Context)
        {
        }
        /// <summary>
        /// Throws ArgumentException if any stored user already has this UserName; otherwise it
        /// passes the entity to base.Insert.
        /// </summary>
        public override void Insert(UserEntities entity)
        {
            UserEntities val = SearchFor(x => x.UserName == entity.UserName).FirstOrDefault();
            if (val == null)
                base.Insert(entity);
            else
                throw (new ArgumentException("This user already exists"));
        }
    }
}

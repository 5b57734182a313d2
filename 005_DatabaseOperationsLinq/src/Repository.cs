/*
 * Implements the generic repository over an Entity Framework DbContext, tracking changes in the
 * context without saving them. Transfer-object methods find the entity by the object's ID
 * property, copy matching properties between the two, then go through Insert or Update. Queries
 * return deferred IQueryable results, including a substring filter built at runtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data;
using System.Data.Entity.Core.Objects.DataClasses;
using HelperClasses;
using System.Reflection;

namespace DatabaseOperationsLinq
{
    public class Repository<T> : IRepository<T> where T : class
    {
        /// <summary>
        /// Set for T taken from DataContext, so both refer to one change tracker.
        /// </summary>
        protected DbSet<T> DatabaseSet;
        protected DbContext DataContext;

        public Repository(DbContext dataContext)
        {
            DatabaseSet = dataContext.Set<T>();
            DataContext = dataContext;
        }

        public virtual void Insert(T entity)
        {
            if (entity != null)
                DatabaseSet.Add(entity);
        }

        public virtual void Delete(T entity)
        {
            if (entity != null)
                DatabaseSet.Remove(entity);
        }

        public virtual void Update(T entity)
        {
            if (DataContext.Entry(entity) != null)
            {
                // Attaching then setting Modified makes every property be written as an update
                // when the context is saved, whether or not it changed.
                DataContext.Set<T>().Attach(entity);
                DataContext.Entry(entity).State = EntityState.Modified;
            }
            else
            {
                Insert(entity);
            }
        }

        public virtual void CreateFromDataTransferObject<U>(U DataTransferObject)
        {
            // The transfer object must expose a public ID property holding the key value; Find
            // checks tracked entities before querying the database.
            T Entity = DatabaseSet.Find(DataTransferObject.GetType().GetProperty("ID").GetValue(DataTransferObject, null));

            if (Entity == null)
            {
                Entity = DatabaseSet.Create();
                Copy.CopyCommonProperties(DataTransferObject, ref Entity);
                Insert(Entity);
            } 
            else
            {
                throw new ArgumentException("Entity already exists");
            }
        }

        public virtual void UpdateFromDataTransferObject<U>(U DataTransferObject)
        {
            T Entity = DatabaseSet.Find(DataTransferObject.GetType().GetProperty("ID").GetValue(DataTransferObject, null));

            if (Entity != null)
            {
                Copy.CopyCommonProperties(DataTransferObject, ref Entity);
                Update(Entity);
            }
            else
            {
                // A missing key falls back to creation, making this an upsert; the create path
                // repeats the Find.
                CreateFromDataTransferObject(DataTransferObject);
            }
        }

        public virtual void UpdateFromDataTransferObject<U>(List<U> DataTransferObjectList)
        {
            // Each item is upserted in list order; an exception stops the loop with earlier items
            // already tracked.
            foreach (U DataTransferObject in DataTransferObjectList)
            {
                UpdateFromDataTransferObject(DataTransferObject);
            }
        }

        public virtual U GetDataTransferObject<U>(Expression<Func<T, bool>> Predicate) where U : class
        {
            var Entity = SearchFor(Predicate).FirstOrDefault();
            // U needs a public parameterless constructor; the instance is discarded when nothing
            // matches and null is returned.
            var DTO = Activator.CreateInstance<U>();
            if (Entity != null)
            {
                Copy.CopyCommonProperties(Entity, ref DTO);

                return DTO;
            }
            else
            {
                return null;
            }
        }

        public List<U> GetDataTransferObjectList<U>(List<T> EntityList) where U : class
        {
            var DTOList = new List<U>();

            foreach (var Entity in EntityList )
            {
                // Each entity gets a fresh U, held as object for the copy and cast back to U.
                var DTOasObject = (object) Activator.CreateInstance<U>();
                Copy.CopyCommonProperties(Entity, ref DTOasObject);
                DTOList.Add((U) DTOasObject);

            }

            return DTOList;
        }

        public IQueryable<T> SearchFor(Expression<Func<T, bool>> Predicate)
        {
            return DatabaseSet.Where(Predicate);
        }

        public IQueryable<T> GetAll()
        {
            return DatabaseSet;
        }

        public IQueryable<T> SearchByPartialString(string PropertyName, string SearchValue)
        {
            var Parameter = Expression.Parameter(typeof(T));
            Expression<Func<T, bool>> SearchExpression;
            var Property = Expression.Property(Parameter, PropertyName);
            // For PropertyName "Name" and SearchValue "ann" this builds x =>
            // x.Name.Contains("ann"); an unknown property, or a property type lacking a matching
            // Contains, makes Expression throw here.
            var Call = Expression.Call(Property, "Contains", null, Expression.Constant(SearchValue));
            SearchExpression = Expression.Lambda<Func<T, bool>>(Call, Parameter);

            return SearchFor(SearchExpression);
        }

        /// <summary>
        /// Returns the first public property of U whose EdmScalarPropertyAttribute marks it as an
        /// entity key, or null when none does.
        /// </summary>
        PropertyInfo GetPrimaryKeyInfo<U>()
        {
            PropertyInfo[] PIs = typeof(U).GetProperties();
            // Do we have primary key in this model form?
            foreach (var PropertyInfo in PIs)
            {
                var attributes = PropertyInfo.GetCustomAttributes(true);
                if (attributes.Any(attribute => attribute is EdmScalarPropertyAttribute && ((EdmScalarPropertyAttribute)attribute).EntityKeyProperty))
                {
                    return PropertyInfo;
                }
            }

            return null;
        }

    }



}

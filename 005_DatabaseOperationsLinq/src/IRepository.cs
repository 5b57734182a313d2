/*
 * Generic data-access contract for an entity type T: add, remove and modify entities, create or
 * update them from a separate transfer object, and query them as composable IQueryable results.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace DatabaseOperationsLinq
{
    public interface IRepository<T>
    {
        void Insert(T entity);
        void Delete(T entity);
        void Update(T entity);
        void CreateFromDataTransferObject<U>(U DataTransferObject);
        void UpdateFromDataTransferObject<U>(U DataTransferObject);
        U GetDataTransferObject<U>(Expression<Func<T, bool>> Predicate) where U : class;
        IQueryable<T> SearchFor(Expression<Func<T, bool>> predicate);
        IQueryable<T> GetAll();
        IQueryable<T> SearchByPartialString(string PropertyName, string SearchValue);
    }
}

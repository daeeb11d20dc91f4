using System;
using System.Collections.Generic;
using System.Linq.Expressions;

// Implements the following generic repository interface where
// the above methods would be reused in all repository
// The interface is to be inherited in a class in an intended
// repository
namespace JalneLia.Common
{
    /// <summary>
    /// Shared contract that every entity repository extends with its own lookups.
    /// </summary>
    public interface IBaseRepository<T> where T : class
    {
        IEnumerable<T> GetAll();

        IEnumerable<T> FindBy(Expression<Func<T, bool>> predicate);

        T Add(T entity);

        /// <summary>
        /// Delete and DeleteWhere only mark entities for removal. The caller must save the context.
        /// </summary>
        void Delete(T entity);

        void DeleteWhere(Expression<Func<T, bool>> predicate);

        void Edit(T entity);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

// Generic repository for common functions in all repository
// This class is an abstract class meaning it'll be serve as a template
// class that is inherited
namespace JalneLia.Common
{
    /// <summary>
    /// Every method only changes the context's tracked state. Nothing is written until the caller
    /// saves the context.
    /// </summary>
    public abstract class BaseRepository<T> : IBaseRepository<T> where T : class
    {
        // Initialisation of properties
        protected DbContext _entities;
        protected readonly IDbSet<T> _dbset;

        public BaseRepository(DbContext context)
        {
            _entities = context;
            // The set is fetched once here, so every call works on the same context that was
            // passed in.
            _dbset = context.Set<T>();
        }

        public virtual IEnumerable<T> GetAll()
        {
            // Enumerating this loads the whole table. Filter with FindBy so the work runs in the
            // database.
            return _dbset.AsEnumerable();
        }

        public IEnumerable<T> FindBy(Expression<Func<T, bool>> predicate)
        {
            // The predicate is an expression tree so that Entity Framework can turn it into SQL.
            // Methods it cannot translate fail when the result is enumerated.
            return _dbset.Where(predicate).AsEnumerable();
        }

        public virtual T Add(T entity)
        {
            return _dbset.Add(entity);
        }

        public virtual void Delete(T entity)
        {
            _dbset.Remove(entity);
        }

        public virtual void DeleteWhere(Expression<Func<T, bool>> predicate)
        {
            // Each matching row is loaded and then marked for removal one by one. Nothing is
            // deleted until the context is saved.
            foreach (T entity in _dbset.Where(predicate))
            {
                _dbset.Remove(entity);
            }
        }

        public virtual void Edit(T entity)
        {
            // Attaches the entity if it is not tracked and marks every column as changed, so the
            // next save writes all of them.
            _entities.Entry(entity).State = EntityState.Modified;
        }
    }
}

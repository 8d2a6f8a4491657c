/*
 * Hands out repositories that all wrap one context, so their pending changes go to the database
 * together in one SaveChanges and can share one transaction from BeginTransaction. Repositories
 * are created on first request and cached for the life of this unit. Disposing the unit clears the
 * cache and disposes the context it was given.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;

namespace Micro.Repository.Core
{
    public class UnitOfWork<TContext> : IUnitOfWork, IDisposable
        where TContext : DbContext
    {
        /// <summary>
        /// Owned by this unit: Dispose disposes it, so callers must not keep using the context
        /// afterward.
        /// </summary>
        private readonly TContext _context;
        private bool disposed;
        private Dictionary<Type, object> repositories;

        public UnitOfWork(TContext context)
        {
            _context = context;
        }

        public IRepository<TEntity, TModel> GetRepository<TEntity, TModel>() 
            where TEntity : class where TModel : class
        {
            if (repositories == null)
            {
                repositories = new Dictionary<Type, object>();
            }

            // Repositories are cached by their entity and model types, so each pair gets its own.
            var type = typeof(IRepository<TEntity, TModel>);
            if (!repositories.ContainsKey(type))
            {
                // Created once per type pair and then reused, so the repository keeps its lazily
                // built mapper.
                repositories[type] = new GenericRepository<TEntity, TModel>(_context);
            }
            return (IRepository<TEntity, TModel>)repositories[type];
        }

        public DbContextTransaction BeginTransaction()
        {
            DbContextTransaction transaction = null;

            if (_context != null)
            {
                transaction = _context.Database.BeginTransaction();
            }

            // Null when there is no context, so callers must check the result before calling
            // Commit on it.
            return transaction;
        }

        public int SaveChanges()
        {
            if (_context != null)
            {
                return _context.SaveChanges();
            }

            // -1 marks that there was no context; a real save returns the count of written
            // entries, which is zero or more.
            return -1;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing, so the context is disposed only once.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (repositories != null)
                        repositories.Clear();
                    _context.Dispose();
                }
            }
            this.disposed = true;
        }
    }
}

/*
 * Contract for getting typed repositories, opening a database transaction and saving pending
 * changes.
 */
using System.Data.Entity;

namespace Micro.Repository.Core
{
    public interface IUnitOfWork
    {
        IRepository<TEntity, TModel> GetRepository<TEntity, TModel>()
            where TEntity : class where TModel : class;
        DbContextTransaction BeginTransaction();
        int SaveChanges();
    }
}

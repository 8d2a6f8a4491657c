/*
 * Declares mapped data access for one entity type that callers see as a model type: create,
 * update, delete and lookup by key for single rows, filtered and paged reads, and bulk writes
 * driven either by lists of models or by query expressions. An optional mapping action replaces
 * the default model-to-entity mapping for that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using AutoMapper;
using Micro.Common.Model;

namespace Micro.Repository.Core
{
    public interface IRepository<TEntity, TModel> 
        where TModel : class 
        where TEntity : class
    {
        /// <summary>
        /// Returns the entity rather than the model, so its generated key can be read after the
        /// owning unit saves.
        /// </summary>
        TEntity Create(TModel data, Action<IMapperConfigurationExpression> mapping = null);
        void Update(TModel data, Action<IMapperConfigurationExpression> mapping = null);
        void Delete(long identity);
        /// <summary>
        /// Looks the row up by a single long key value.
        /// </summary>
        TModel Get(long identity);
        IEnumerable<TModel> Get(
            Expression<Func<TEntity, bool>> filter = null, 
            Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null,
            string includeProperties = "",
            Action<IMapperConfigurationExpression> mapping = null
        );

        /// <summary>
        /// totalCount is every matching row and the result is empty when the requested page is past
        /// the last page.
        /// </summary>
        IEnumerable<TModel> GetAll(ref int totalCount,
            Expression<Func<TEntity, bool>> filter = null,
            Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null,
            string includeProperties = "", int pageNumber = 1, int pageSize = 10, 
            Action<IMapperConfigurationExpression> mapping = null);

        PagedList<TModel> GetPagedList(
            Expression<Func<TEntity, bool>> filter = null,
            Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null,
            string includeProperties = "",
            int pageNumber = 1, int pageSize = 10,
            Action<IMapperConfigurationExpression> mapping = null);

        void BulkInsert(IEnumerable<TModel> data, Action<IMapperConfigurationExpression> mapping = null);
        void BulkUpdate(IEnumerable<TModel> data, Action<IMapperConfigurationExpression> mapping = null);
        void BulkDelete(IEnumerable<TModel> data, Action<IMapperConfigurationExpression> mapping = null);
        void BulkDelete(Expression<Func<TEntity, bool>> where);
        /// <summary>
        /// Takes a filter and an object-initializer expression and applies them as a set-based
        /// update in the database, as GenericRepository does.
        /// </summary>
        void BulkUpdateWithQuery(Expression<Func<TEntity, bool>> where, 
                                        Expression<Func<TEntity, TEntity>> query);
        void BulkDeleteWithQuery(Expression<Func<TEntity, bool>> where);
    }
}

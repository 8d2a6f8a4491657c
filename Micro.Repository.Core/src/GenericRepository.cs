/*
 * Maps between an entity type and a model type with AutoMapper, and reads or writes the entity
 * through one Entity Framework DbContext. The constructor binds the context's set for TEntity.
 * Create, Update, Delete and BulkDelete by filter only change what the context tracks, and those
 * changes reach the database when the owner calls SaveChanges. BulkUpdateWithQuery and
 * BulkDeleteWithQuery instead run as set-based statements through Z.EntityFramework.Plus. A
 * caller's mapping action builds a fresh mapper for that call; otherwise a two-way default mapper
 * is built lazily once per repository. GetPagedList wraps the page and count that GetAll returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using AutoMapper;
using Micro.Common.Model;
using EntityFramework.BulkExtensions.Operations;
using Z.EntityFramework.Plus;

namespace Micro.Repository.Core
{
    public class GenericRepository<TEntity, TModel> : IRepository<TEntity, TModel>
        where TEntity : class where TModel : class
    {
        /// <summary>
        /// Shared with the unit of work that creates this repository, so entities added or attached
        /// here are written by that owner's SaveChanges.
        /// </summary>
        protected DbContext dbContext;
        protected readonly DbSet<TEntity> dbSet;

        #region Global Mapping
        /// <summary>
        /// Built on the first read of MapperConfiguration and then reused for the life of this
        /// repository, mapping TModel to TEntity and back by AutoMapper's default member matching.
        /// </summary>
        IConfigurationProvider mapperConfiguration;
        protected IConfigurationProvider MapperConfiguration
        {
            get
            {
                if (mapperConfiguration == null)
                {
                    mapperConfiguration = new MapperConfiguration(cfg =>
                    {
                        cfg.CreateMap<TModel, TEntity>();
                        cfg.CreateMap<TEntity, TModel>();
                    });
                }

                return mapperConfiguration;
            }
        }

        /// <summary>
        /// Created from MapperConfiguration on first use and reused by every call that is not given
        /// its own mapping action.
        /// </summary>
        IMapper mapper;
        protected IMapper Mapper
        {
            get
            {
                if (mapper == null)
                {
                    mapper = MapperConfiguration.CreateMapper();
                }

                return mapper;
            }
        }

        /// <summary>
        /// Khởi tạo cấu hình mapping hai chiều giữa TModelIn và TModelOut
        /// </summary>
        protected IMapper CustomMapper<TModelIn, TModelOut>()
        {
            // Each call builds a new configuration and mapper and caches neither, so calling it in
            // a loop pays the build cost each time.
            return new MapperConfiguration(mapper => {
                mapper.CreateMap<TModelIn, TModelOut>();
                mapper.CreateMap<TModelOut, TModelIn>();
            }).CreateMapper();
        }
        #endregion

        #region Constructor
        public GenericRepository(DbContext dbContext)
        {
            this.dbContext = dbContext;
            // The entity set is fixed here, and every query and change in this class goes through
            // it.
            dbSet = dbContext.Set<TEntity>();
        }
        #endregion

        #region CRUD
        /// <summary>
        /// Returns the entity rather than the model so the caller can read store-generated values
        /// such as the key once SaveChanges has run; nothing is written before then.
        /// </summary>
        public TEntity Create(TModel data, Action<IMapperConfigurationExpression> mapping = null)
        {
            try
            {
                TEntity entity = null;
                if (mapping != null)
                {
                    // A caller-supplied mapping replaces the default two-way map for this call
                    // only.
                    entity = new MapperConfiguration(mapping).CreateMapper().Map<TEntity>(data);
                }
                else
                {
                    entity = Mapper.Map<TEntity>(data);
                }

                dbSet.Add(entity);

                return entity;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Marks the whole entity Modified, so SaveChanges writes every mapped column, including
        /// those the model left at default values.
        /// </summary>
        public void Update(TModel data, Action<IMapperConfigurationExpression> mapping = null)
        {
            TEntity entity = null;
            // When model and entity are the same type, the passed object is attached as is and any
            // mapping action is ignored.
            if (typeof(TModel) != typeof(TEntity))
            {
                if (mapping != null)
                {
                    entity = new MapperConfiguration(mapping).CreateMapper().Map<TEntity>(data);
                }
                else
                {
                    entity = Mapper.Map<TEntity>(data);
                }
            }
            else
            {
                entity = data as TEntity;
            }

            // Attach fails if the context already tracks a different instance with the same key,
            // for example one loaded earlier through Get.
            dbSet.Attach(entity);

            dbContext.Entry(entity).State = EntityState.Modified;
        }

        public void Delete(long identity)
        {
            // Find checks entities the context already tracks before querying the database, so a
            // row loaded earlier is not fetched again.
            TEntity entity = dbSet.Find(identity);
            // A key with no row leaves nothing to delete.
            if (entity == null)
            {
                return;
            }
            if (dbContext.Entry(entity).State == EntityState.Detached)
            {
                dbSet.Attach(entity);
            }
            // Remove only marks the row Deleted; the DELETE runs on SaveChanges.
            dbSet.Remove(entity);
        }

        public void BulkDelete(Expression<Func<TEntity, bool>> where)
        {
            var entities = dbSet.Where(where).ToList();
            // RemoveRange enumerates the filtered query, loading every matching row into the
            // context before marking each one Deleted for SaveChanges.
            dbSet.RemoveRange(dbSet.Where(where));
        }

        public TModel Get(long identity)
        {
            TModel data = null;
            TEntity entity = dbSet.Find(identity);
            
            if (typeof(TEntity) != typeof(TModel))
            {
                data = Mapper.Map<TModel>(entity);
            }
            else
            {
                // With equal types the tracked entity itself is returned, so edits to it are saved
                // by the next SaveChanges.
                data = entity as TModel;
            }

            return data;
        }

        /// <summary>
        /// Applies filter, includes and ordering in that order. includeProperties is a
        /// comma-separated list of navigation paths, so "Orders,Orders.Lines" adds two Include
        /// calls, and empty entries are dropped.
        /// </summary>
        public IEnumerable<TModel> Get
        (
            Expression<Func<TEntity, bool>> filter = null,
            Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null,
            string includeProperties = "",
            Action<IMapperConfigurationExpression> mapping = null
        )
        {
            IQueryable<TEntity> query = dbSet;

            IEnumerable<TModel> data = null;

            if (filter != null)
            {
                query = query.Where(filter);
            }

            foreach (var includeProperty in includeProperties.Split
                (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                query = query.Include(includeProperty);
            }

            if (orderBy != null)
            {
                query = orderBy(query);
            }

            // Sử dụng mapping
            if (typeof(TEntity) != typeof(TModel))
            {
                if (mapping != null)
                {
                    // Mapping enumerates the query, so the database is read here and the caller
                    // gets a materialized collection.
                    data = new MapperConfiguration(mapping).CreateMapper().Map<IEnumerable<TModel>>(query);
                }
                else
                {
                    data = Mapper.Map<IEnumerable<TModel>>(query);
                }
            }
            else
            {
                // With equal types the query itself is returned without running, so it runs each
                // time the caller enumerates it, and the rows it reads are tracked by the context.
                data = (IEnumerable<TModel>)query;
            }

            return data;
        }

        /// <summary>
        /// The count and the page read are two separate database queries. Because rows are read
        /// with AsNoTracking, the context does not track the entities read here.
        /// </summary>
        public IEnumerable<TModel> GetAll(ref int totalCount, 
            Expression<Func<TEntity, bool>> filter,
            Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy,
            string includeProperties,
            int pageNumber = 1, 
            int pageSize = 10,
            Action<IMapperConfigurationExpression> mapping = null)
        {
            totalCount = 0;

            IQueryable<TEntity> query = dbSet.AsNoTracking();
            IEnumerable<TModel> data = Enumerable.Empty<TModel>();

            // Page number and size of zero or less fall back to page 1 of 10 rows instead of
            // failing.
            if (pageNumber <= 0)
            {
                pageNumber = 1;
            }

            if (pageSize <= 0)
            {
                pageSize = 10;
            }

            if (filter != null)
            {
                query = query.Where(filter);
            }

            foreach (var includeProperty in includeProperties.Split
                (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                query = query.Include(includeProperty);
            }

            if (orderBy != null)
            {
                int total = query.Count();

                // Ceiling division: 25 rows at size 10 give 25 / 10 = 2 with remainder 5, so
                // pageCount becomes 3, and page 3 skips 20 rows and takes the last 5.
                int pageCount = total / pageSize;

                if ((total % pageSize) != 0)
                {
                    pageCount += 1;
                }

                totalCount = total;
                // A page past the last one skips the branch, so data stays empty while
                // totalCount still gives every matching row.
                if (pageNumber <= pageCount)
                {
                    // Page n starts after pageSize * (n - 1) rows, so page 1 starts at row 0.
                    var records = orderBy(query).Skip(pageSize * (pageNumber - 1)).Take(pageSize);
                    if (mapping != null)
                    {
                        data = new MapperConfiguration(mapping)
                            .CreateMapper()
                            .Map<IEnumerable<TModel>>(records);
                    }
                    else
                    {
                        // Rows pass through a mapper even when TModel and TEntity are the same
                        // type, unlike in Get.
                        data = Mapper.Map<IEnumerable<TModel>>(records);
                    }
                    return data;
                }
            }
            else
            {
                // Same count and ceiling as the ordered branch.
                int total = query.Count();

                int pageCount = total / pageSize;

                if ((total % pageSize) != 0)
                {
                    pageCount += 1;
                }

                totalCount = total;
                if (pageNumber <= pageCount)
                {
                    // Without orderBy the rows are ordered by the entity's key, since Entity
                    // Framework refuses Skip on a query that has not been ordered.
                    var row = Expression.Parameter(typeof(TEntity), "x");
                    // Builds x => x.Key from the first key member that the model's metadata lists
                    // for TEntity; with a composite key, only that first member orders the rows.
                    var key = Expression.Lambda(Expression.Property(row, ((IObjectContextAdapter)dbContext).ObjectContext.CreateObjectSet<TEntity>().EntitySet.ElementType.KeyMembers[0].Name), row);
                    // Queryable.OrderBy is called through the provider because the key's type is
                    // known only at run time, so a typed lambda cannot be written here.
                    var records = query.Provider.CreateQuery<TEntity>(Expression.Call(typeof(Queryable), "OrderBy", new[] { typeof(TEntity), key.ReturnType }, query.Expression, Expression.Quote(key)))
                        .Skip(pageSize * (pageNumber - 1)).Take(pageSize);
                    if (mapping != null)
                    {
                        data = new MapperConfiguration(mapping)
                            .CreateMapper()
                            .Map<IEnumerable<TModel>>(records);
                    }
                    else
                    {
                        data = Mapper.Map<IEnumerable<TModel>>(records);
                    }
                    return data;
                }
            }

            // Also reached on page 1 when no row matches, since pageCount is then 0.
            return data;
        }

        public PagedList<TModel> GetPagedList(
            Expression<Func<TEntity, bool>> filter = null,
            Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null,
            string includeProperties = "",
            int pageNumber = 1, 
            int pageSize = 10,
            Action<IMapperConfigurationExpression> mapping = null
            )
        {
            int totalCount = 0;
            // GetAll reads with the same defaults for a page number or size of zero or less.
            pageNumber = pageNumber <= 0 ? 1 : pageNumber;
            pageSize = pageSize <= 0 ? 10 : pageSize;
            // Passing the corrected values keeps the PagedList's page number and size equal to
            // those GetAll used, not the raw input.
            return new PagedList<TModel>(GetAll(ref totalCount, filter, orderBy, includeProperties, pageNumber, pageSize, mapping),
                pageNumber, pageSize, totalCount);
        }

        /// <summary>
        /// Maps all models to entities first and hands them to the context's BulkInsert, instead of
        /// adding them to the set one by one.
        /// </summary>
        public void BulkInsert(IEnumerable<TModel> data, Action<IMapperConfigurationExpression> mapping = null)
        {
            try
            {
                IEnumerable<TEntity> entities = null;

                if (mapping != null)
                {
                    entities = new MapperConfiguration(mapping).CreateMapper().Map<IEnumerable<TEntity>>(data);
                }
                else
                {
                    entities = Mapper.Map<IEnumerable<TEntity>>(data);
                }

                dbContext.BulkInsert(entities);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same mapping step as BulkInsert and passes the mapped entities whole to the
        /// context's BulkUpdate.
        /// </summary>
        public void BulkUpdate(IEnumerable<TModel> data, Action<IMapperConfigurationExpression> mapping = null)
        {
            try
            {
                IEnumerable<TEntity> entities = null;

                if (mapping != null)
                {
                    entities = new MapperConfiguration(mapping).CreateMapper().Map<IEnumerable<TEntity>>(data);
                }
                else
                {
                    entities = Mapper.Map<IEnumerable<TEntity>>(data);
                }

                dbContext.BulkUpdate(entities);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps the models to entities the same way and passes them to the context's BulkDelete;
        /// this overload takes rows, the other takes a filter.
        /// </summary>
        public void BulkDelete(IEnumerable<TModel> data, Action<IMapperConfigurationExpression> mapping = null)
        {
            try
            {
                IEnumerable<TEntity> entities = null;

                if (mapping != null)
                {
                    entities = new MapperConfiguration(mapping).CreateMapper().Map<IEnumerable<TEntity>>(data);
                }
                else
                {
                    entities = Mapper.Map<IEnumerable<TEntity>>(data);
                }

                dbContext.BulkDelete(entities);
            }
            catch
            {
                throw;
            }
        }

        public void BulkUpdateWithQuery(
            Expression<Func<TEntity, bool>> where, 
            Expression<Func<TEntity, TEntity>> query
        )
        {
            try
            {
                // Z.EntityFramework.Plus turns the filter and the object initializer in query into
                // one UPDATE that runs at once, without loading rows or waiting for SaveChanges;
                // query must be an initializer setting the columns to change.
                dbSet.Where(where).Update(query);
            }
            catch
            {
                throw;
            }
        }

        public void BulkDeleteWithQuery(Expression<Func<TEntity, bool>> where)
        {
            try
            {
                // Runs one DELETE for every row matching the filter at once, without loading the
                // rows or going through SaveChanges. Unlike BulkDelete by filter, copies the
                // context already tracks are not marked Deleted.
                dbSet.Where(where).Delete();
            } 
            catch
            {
                throw;
            }
        }
        #endregion
    }
}

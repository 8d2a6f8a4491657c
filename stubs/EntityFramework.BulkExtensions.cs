// Stand-in for the EntityFramework.BulkExtensions package, which no registry serves here.
// Each entity is written with its own parameterised statement through the context's connection
// (and its open transaction), at once, outside SaveChanges and change tracking.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;

namespace EntityFramework.BulkExtensions.Operations
{
    public static class BulkOperations
    {
        public static void BulkInsert<T>(this DbContext context, IEnumerable<T> entities) where T : class
        {
            var objectContext = ((IObjectContextAdapter)context).ObjectContext;
            TableMap.For(objectContext, typeof(T)).Insert(objectContext, entities);
        }

        public static void BulkUpdate<T>(this DbContext context, IEnumerable<T> entities) where T : class
        {
            var objectContext = ((IObjectContextAdapter)context).ObjectContext;
            var table = TableMap.For(objectContext, typeof(T));
            table.Update(objectContext, entities, table.Columns);
        }

        public static void BulkDelete<T>(this DbContext context, IEnumerable<T> entities) where T : class
        {
            var objectContext = ((IObjectContextAdapter)context).ObjectContext;
            TableMap.For(objectContext, typeof(T)).Delete(objectContext, entities);
        }
    }

    /// <summary>
    /// The table and columns that the context's model maps one entity type to.
    /// </summary>
    internal class TableMap
    {
        public string Table;
        public List<KeyValuePair<PropertyInfo, string>> Keys = new List<KeyValuePair<PropertyInfo, string>>();
        public List<KeyValuePair<PropertyInfo, string>> Columns = new List<KeyValuePair<PropertyInfo, string>>();
        public List<KeyValuePair<PropertyInfo, string>> Generated = new List<KeyValuePair<PropertyInfo, string>>();

        public static TableMap For(ObjectContext context, Type type)
        {
            var container = context.MetadataWorkspace.GetItems<EntityContainerMapping>(DataSpace.CSSpace).Single();
            var set = container.EntitySetMappings.Single(s => s.EntitySet.ElementType.Name == type.Name);
            var fragment = set.EntityTypeMappings.Single().Fragments.Single();
            var keys = set.EntitySet.ElementType.KeyMembers.Select(k => k.Name).ToList();
            var map = new TableMap { Table = (string)fragment.StoreEntitySet.MetadataProperties["Table"].Value ?? fragment.StoreEntitySet.Name };
            foreach (var property in fragment.PropertyMappings.OfType<ScalarPropertyMapping>())
            {
                var column = new KeyValuePair<PropertyInfo, string>(type.GetProperty(property.Property.Name), property.Column.Name);
                (keys.Contains(property.Property.Name) ? map.Keys : map.Columns).Add(column);
                if (property.Column.IsStoreGeneratedIdentity)
                {
                    map.Generated.Add(column);
                }
            }
            return map;
        }

        public void Insert(ObjectContext context, IEnumerable<object> entities)
        {
            var columns = Keys.Concat(Columns).Except(Generated).ToList();
            Execute(context, "INSERT INTO [" + Table + "] (" + string.Join(", ", columns.Select(c => "[" + c.Value + "]")) + ") VALUES ("
                + string.Join(", ", columns.Select((c, i) => "{" + i + "}")) + ")", entities, columns);
        }

        public void Update(ObjectContext context, IEnumerable<object> entities, IEnumerable<KeyValuePair<PropertyInfo, string>> set)
        {
            var columns = set.Concat(Keys).ToList();
            Execute(context, "UPDATE [" + Table + "] SET " + string.Join(", ", set.Select((c, i) => "[" + c.Value + "] = {" + i + "}"))
                + Where(set.Count()), entities, columns);
        }

        public void Delete(ObjectContext context, IEnumerable<object> entities)
        {
            Execute(context, "DELETE FROM [" + Table + "]" + Where(0), entities, Keys);
        }

        string Where(int first)
        {
            return " WHERE " + string.Join(" AND ", Keys.Select((c, i) => "[" + c.Value + "] = {" + (first + i) + "}"));
        }

        /// <summary>
        /// Runs the one statement for each entity, with that entity's column values.
        /// </summary>
        static void Execute(ObjectContext context, string sql, IEnumerable<object> entities, IEnumerable<KeyValuePair<PropertyInfo, string>> columns)
        {
            foreach (var entity in entities)
            {
                // This stub runs one statement for each entity; the package instead sends the
                // whole set together through SQL Server bulk copy.
                context.ExecuteStoreCommand(sql, columns.Select(c => c.Key.GetValue(entity) ?? DBNull.Value).ToArray());
            }
        }
    }
}

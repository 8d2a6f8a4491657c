// Stand-in for the Z.EntityFramework.Plus.EF6 package, which no registry serves here.
// Update and Delete run at once on the rows that the query matches, by their keys, without
// tracking them or waiting for SaveChanges.
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using EntityFramework.BulkExtensions.Operations;

namespace Z.EntityFramework.Plus
{
    public static class BatchOperations
    {
        /// <summary>
        /// Sets the members that updateFactory assigns, computed from each matching row.
        /// </summary>
        public static int Update<T>(this IQueryable<T> query, Expression<Func<T, T>> updateFactory) where T : class
        {
            var context = ContextOf(query);
            var table = TableMap.For(context, typeof(T));
            var members = ((MemberInitExpression)updateFactory.Body).Bindings.Select(b => b.Member.Name).ToList();
            var set = table.Columns.Where(c => members.Contains(c.Key.Name)).ToList();
            var factory = updateFactory.Compile();
            var rows = query.AsNoTracking().ToList();
            foreach (var row in rows)
            {
                var values = factory(row);
                set.ForEach(c => c.Key.SetValue(row, c.Key.GetValue(values)));
            }
            table.Update(context, rows, set);
            return rows.Count;
        }

        public static int Delete<T>(this IQueryable<T> query) where T : class
        {
            var context = ContextOf(query);
            var rows = query.AsNoTracking().ToList();
            TableMap.For(context, typeof(T)).Delete(context, rows);
            return rows.Count;
        }

        static ObjectContext ContextOf<T>(IQueryable<T> query)
        {
            var internalQuery = query.GetType().GetProperty("InternalQuery", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(query);
            return ((ObjectQuery)internalQuery.GetType().GetProperty("ObjectQuery").GetValue(internalQuery)).Context;
        }
    }
}

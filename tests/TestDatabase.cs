/*
 * Builds the shared SQLite test database: deletes the file, recreates it from schema.sql, then
 * seeds it through AppDBContext and reads it back untracked. Tests call Reset first, so each one
 * starts from the schema plus only the rows it passes in.
 */
using System;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Micro.DBContext.Model.Models;
using Micro.DBContext.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Micro.Tests
{
    /// <summary>
    /// The SQLite file that the tests' AppDBContext connection string names, made anew from
    /// schema.sql with the rows a test writes.
    /// </summary>
    public static class TestDatabase
    {
        static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

        public static void Create(string path)
        {
            // Pooled connections can keep the file open, so they are cleared before the delete.
            SQLiteConnection.ClearAllPools();
            File.Delete(path);
            using (var connection = new SQLiteConnection("Data Source=" + path))
            using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(BaseDirectory, "schema.sql")), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public static void Reset(params object[] rows)
        {
            Create(Path.Combine(BaseDirectory, "test.db"));
            Add(rows);
        }

        public static void Add(params object[] rows)
        {
            using (var db = new AppDBContext())
            {
                foreach (var row in rows)
                {
                    // The set is chosen by each row's runtime type, so one call may seed several
                    // tables; the tests read ids from the same objects afterwards.
                    db.Set(row.GetType()).Add(row);
                }
                db.SaveChanges();
            }
        }

        public static T[] All<T>() where T : class
        {
            using (var db = new AppDBContext())
            {
                // A new untracked context reads what is stored, not what any unit of work still
                // holds.
                return db.Set<T>().AsNoTracking().ToArray();
            }
        }

        public static Piece Piece(string title, int priority = 0, bool published = true)
        {
            // Image and description derive from the title, so Piece("A", 1) gets A.jpg and "A
            // description" with priority 1.
            return new Piece
            {
                title = title, mainImage = title + ".jpg", description = title + " description", price = 10.5m,
                date = new DateTime(2019, 5, 1), dateCreated = DateTime.UtcNow, priority = priority,
                isPublished = published, isUnique = true,
            };
        }
    }
}

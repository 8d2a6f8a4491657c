/*
 * Drives the generic repository and unit of work against a fresh SQLite file and checks each
 * result by reading the table back through a separate context. Each test builds its own unit of
 * work and issues creates, updates, deletes, queries or bulk writes. It then compares against
 * Titles, which sees only stored rows, so checking before and after SaveChanges shows which
 * operations wait for it and which write at once.
 */
using System;
using System.Linq;
using Micro.DBContext.Model.Models;
using Micro.DBContext.Models;
using Micro.Repository.Core;
using Xunit;

namespace Micro.Tests
{
    public class RepositoryTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from an empty database
        /// rebuilt from the schema.
        /// </summary>
        public RepositoryTests()
        {
            TestDatabase.Reset();
        }

        static UnitOfWork<AppDBContext> NewUnitOfWork()
        {
            return new UnitOfWork<AppDBContext>(new AppDBContext());
        }

        static string[] Titles()
        {
            // Reads through TestDatabase's own untracked context, so it returns only stored rows,
            // ordered by id, which here matches insert order.
            return TestDatabase.All<Social>().OrderBy(s => s.id).Select(s => s.title).ToArray();
        }

        [Fact]
        public void CreateUpdateAndDeleteReachTheDatabaseAtSaveChanges()
        {
            var unitOfWork = NewUnitOfWork();
            var repository = unitOfWork.GetRepository<Social, Social>();
            var created = repository.Create(new Social { title = "Instagram", isPublished = true });
            // The row is pending in the unit of work until SaveChanges, so the table is still
            // empty.
            Assert.Empty(Titles());
            unitOfWork.SaveChanges();
            Assert.Equal("Instagram", repository.Get(created.id).title);
            // The second type argument is the shape passed in; the assertion below shows a Social
            // given to the FeaturedOn repository stored as a FeaturedOn row.
            unitOfWork.GetRepository<FeaturedOn, Social>().Create(new Social { title = "Press" });
            unitOfWork.SaveChanges();
            Assert.Equal("Press", TestDatabase.All<FeaturedOn>().Single().title);

            // A fresh unit of work means the update below works from a new object carrying only id
            // and title, not from a tracked instance.
            unitOfWork = NewUnitOfWork();
            unitOfWork.GetRepository<Social, Social>().Update(new Social { id = created.id, title = "Twitter" });
            Assert.Equal(new[] { "Instagram" }, Titles());
            unitOfWork.SaveChanges();
            Assert.Equal(new[] { "Twitter" }, Titles());

            unitOfWork = NewUnitOfWork();
            unitOfWork.GetRepository<Social, Social>().Delete(created.id);
            unitOfWork.SaveChanges();
            Assert.Empty(Titles());
        }

        [Fact]
        public void ATransactionKeepsItsWritesOnlyWhenCommitted()
        {
            foreach (var title in new[] { "Dropped", "Kept" })
            {
                var unitOfWork = NewUnitOfWork();
                // Both passes send the insert with SaveChanges, so only Commit or Rollback decides
                // whether the row survives.
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    unitOfWork.GetRepository<Social, Social>().Create(new Social { title = title });
                    unitOfWork.SaveChanges();
                    if (title == "Kept")
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.Rollback();
                    }
                }
            }

            Assert.Equal(new[] { "Kept" }, Titles());
        }

        [Fact]
        public void GetFiltersOrdersAndIncludes()
        {
            var ann = new Artist { title = "Ann", dateCreated = DateTime.UtcNow };
            var pieces = new[] { TestDatabase.Piece("A", 1), TestDatabase.Piece("B", 3), TestDatabase.Piece("C", 2), TestDatabase.Piece("D", 4, false) };
            Array.ForEach(pieces, p => p.Artist = ann);
            TestDatabase.Add(pieces);

            var found = NewUnitOfWork().GetRepository<Piece, Piece>()
                .Get(x => x.isPublished, q => q.OrderByDescending(x => x.priority), "Artist").ToList();

            // D is unpublished and drops out; the rest sort by priority 3, 2, 1, giving B, C, A.
            Assert.Equal(new[] { "B", "C", "A" }, found.Select(p => p.title));
            Assert.All(found, p => Assert.Equal("Ann", p.Artist.title));
        }

        [Fact]
        public void GetAllAndGetPagedListPageTheOrderedRows()
        {
            TestDatabase.Add(Enumerable.Range(0, 25).Select(i => new Social { title = i.ToString("00") }).ToArray());
            var repository = NewUnitOfWork().GetRepository<Social, Social>();
            Func<IQueryable<Social>, IOrderedQueryable<Social>> byTitle = q => q.OrderBy(x => x.title);
            int totalCount = 0;

            // Page indexes start at 1: page 3 of size 10 skips 20 rows, leaving titles 20 to 24,
            // and totalCount counts every matching row, not just the page.
            var lastPage = repository.GetAll(ref totalCount, null, byTitle, "", 3, 10).ToList();
            Assert.Equal(new[] { "20", "21", "22", "23", "24" }, lastPage.Select(s => s.title));
            Assert.Equal(25, totalCount);

            Assert.Empty(repository.GetAll(ref totalCount, null, byTitle, "", 4, 10));
            Assert.Equal(25, totalCount);

            // With index and size 0 the result is the first ten of the 24 rows left after the
            // filter, 01 to 10.
            var defaults = repository.GetPagedList(x => x.title != "00", byTitle, "", 0, 0);
            Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString("00")), defaults.Select(s => s.title));
            Assert.Equal(24, defaults.TotalCount);

            // With no order given, rows come back in key order; page 3 skips 20 of 24 and leaves
            // four.
            var byKey = repository.GetPagedList(x => x.title != "00", null, "", 3, 10);
            Assert.Equal(new[] { "21", "22", "23", "24" }, byKey.Select(s => s.title));

            // Page 9 of size 5 skips 40 rows, past all 25, so the list is empty but TotalCount
            // still reports 25.
            var pastLast = repository.GetPagedList(null, byTitle, "", 9, 5);
            Assert.Empty(pastLast);
            Assert.Equal(25, pastLast.TotalCount);
        }

        [Fact]
        public void BulkListsAreWrittenAtOnce()
        {
            var repository = NewUnitOfWork().GetRepository<Social, Social>();

            // Bulk writes reach the table without SaveChanges, as Titles shows right after each
            // call.
            repository.BulkInsert(new[] { new Social { title = "A", link = "a" }, new Social { title = "B" } });
            Assert.Equal(new[] { "A", "B" }, Titles());
            Assert.Equal("a", TestDatabase.All<Social>().First().link);

            var stored = TestDatabase.All<Social>().OrderBy(s => s.id).ToArray();
            stored[1].title = "B2";
            repository.BulkUpdate(new[] { stored[1] });
            Assert.Equal(new[] { "A", "B2" }, Titles());

            repository.BulkDelete(new[] { stored[0] });
            Assert.Equal(new[] { "B2" }, Titles());
        }

        [Fact]
        public void QueryFormsUpdateAndDeleteTheMatchingRows()
        {
            TestDatabase.Add(new Social { title = "A", isPublished = true }, new Social { title = "B" }, new Social { title = "C", isDeleted = true });
            var unitOfWork = NewUnitOfWork();
            var repository = unitOfWork.GetRepository<Social, Social>();

            // Only A is published, so only its title gains the suffix, built from its own stored
            // value.
            repository.BulkUpdateWithQuery(x => x.isPublished, x => new Social { title = x.title + "!" });
            Assert.Equal(new[] { "A!", "B", "C" }, Titles());

            // The query delete removes C at once, while the predicate BulkDelete below waits for
            // SaveChanges.
            repository.BulkDeleteWithQuery(x => x.isDeleted);
            Assert.Equal(new[] { "A!", "B" }, Titles());

            repository.BulkDelete(x => x.title == "B");
            Assert.Equal(new[] { "A!", "B" }, Titles());
            unitOfWork.SaveChanges();
            Assert.Equal(new[] { "A!" }, Titles());
        }
    }
}

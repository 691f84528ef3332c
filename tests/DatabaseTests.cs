/*
 * Exercises SeltaLixDB's batching and transactions and the record classes' test mode. Queries and
 * deletes are queued on one SeltaLixDB and run by ExecuteBatch, whose reader yields one result set
 * for each queued statement that returns rows. ExecuteTransaction runs a set of insert commands,
 * and a failing one leaves none of them written. The last test points the default provider at the
 * "test" provider so that Page keeps its records in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Britetec;
using SubSonic.DataProviders;
using Xunit;

namespace Cms.Tests
{
    public class DatabaseTests : SiteTest
    {
        public DatabaseTests(SiteDatabase db) : base(db)
        {
        }

        /// <summary>
        /// Saves a tab named after its position, giving the aggregate queries known values to work
        /// on.
        /// </summary>
        static PageTypeTab NewTab(int typeId, int position)
        {
            var tab = new PageTypeTab { PageTypeId = typeId, Name = "Tab " + position, Position = position };
            tab.Save();
            return tab;
        }

        [Fact]
        public void AggregatesRunTogetherInABatch()
        {
            var type = NewPageType("Aggregated");
            // The aggregates below run over every PageTypeTab row with no filter by type, so the
            // expected numbers are those of positions 2, 4 and 9 alone.
            foreach (var position in new[] { 2, 4, 9 }) NewTab(type.Id, position);

            var db = new SeltaLixDB();
            db.Queue(db.Max<PageTypeTab>(x => x.Position));
            db.Queue(db.Min<PageTypeTab>(x => x.Position));
            db.Queue(db.Sum<PageTypeTab>(x => x.Position));
            db.Queue(db.Avg<PageTypeTab>(x => x.Position));
            db.Queue(db.Count<PageTypeTab>(x => x.Position));
            db.Queue(db.Variance<PageTypeTab>(x => x.Position));
            db.Queue(db.StandardDeviation<PageTypeTab>(x => x.Position));
            var results = new List<double>();
            // Each result set holds one row with one value; Read moves onto it, and NextResult
            // moves on to the next aggregate's set until none remain.
            using (var reader = db.ExecuteBatch())
            {
                do
                {
                    reader.Read();
                    // The aggregates may come back as different numeric types, so each is turned
                    // into a double before the comparison.
                    results.Add(Convert.ToDouble(reader.GetValue(0)));
                } while (reader.NextResult());
            }

            // The mean is 5, and the squared deviations 9, 1 and 16 sum to 26. Dividing 26 by n
            // minus 1, which is 2, gives the variance 13, and its root is the standard deviation.
            Assert.Equal(new[] { 9, 2, 15, 5, 3, 13, Math.Sqrt(13) }, results);
        }

        [Fact]
        public void QueuedDeletesAndQueriesRunOnTheirRows()
        {
            var type = NewPageType("Batched");
            var low = NewTab(type.Id, 1);
            NewTab(type.Id, 7);
            Page.NewPage("Batch one", null, type.Id);
            Page.NewPage("Batch two", null, type.Id);

            var db = new SeltaLixDB();
            // Removes only this type's tabs above position 3, so the tab at 7 goes and the one at
            // 1 stays.
            db.Queue(db.Delete<PageTypeTab>(x => x.PageTypeId == type.Id && x.Position > 3));
            db.Queue(db.Pages.Where(p => p.Title == "Batch two" || p.Title == "Batch one"));
            var titles = new List<string>();
            using (var reader = db.ExecuteBatch())
            {
                // The DELETE gives no result set, so the first one is the query's.
                while (reader.Read()) titles.Add((string)reader["Title"]);
            }

            // The query's row order is not fixed, so the titles are sorted before comparing.
            Assert.Equal(new[] { "Batch one", "Batch two" }, titles.OrderBy(t => t));
            Assert.Equal(new[] { low.Id }, PageTypeTab.All().Where(t => t.PageTypeId == type.Id).Select(t => t.Id).ToList());
        }

        [Fact]
        public void ATransactionWritesAllOrNothing()
        {
            var type = NewPageType("Transacted");
            var first = new Page { Title = "First", UrlRewrite = "first", PageTypeId = type.Id, DateCreated = DateTime.Now };
            var second = new Page { Title = "Second", UrlRewrite = "second", PageTypeId = type.Id, DateCreated = DateTime.Now };
            var broken = new Page { Title = null, UrlRewrite = "broken", PageTypeId = type.Id, DateCreated = DateTime.Now };
            var db = new SeltaLixDB();

            // broken has a null Title, so its failing insert must take first down with it and
            // leave no page of this type. The next call, with two valid pages, must write both.
            Assert.ThrowsAny<Exception>(() => db.ExecuteTransaction(new[] { first.GetInsertCommand(), broken.GetInsertCommand() }));
            Assert.False(Page.Exists(p => p.PageTypeId == type.Id));
            db.ExecuteTransaction(new[] { first.GetInsertCommand(), second.GetInsertCommand() });
            Assert.Equal(new[] { "First", "Second" }, Page.All().Where(p => p.PageTypeId == type.Id).Select(p => p.Title).ToList().OrderBy(t => t));
        }

        [Fact]
        public void ABatchNeedsSomethingQueued()
        {
            // With nothing queued, ExecuteBatch has no batch to run and must throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new SeltaLixDB().ExecuteBatch());
        }

        [Fact]
        public void TestModeKeepsRecordsInAList()
        {
            // The provider named "test" switches Page to its list-backed store. ResetTestRepo
            // leaves that list empty, both before Setup seeds it with page 5 and after the checks.
            SeltaLixDB.DefaultDataProvider = ProviderFactory.GetProvider("test", "Mono.Data.Sqlite");
            Page.ResetTestRepo();
            Page.Setup(new List<Page> { new Page { Id = 5, Title = "Listed", UrlRewrite = "listed" } });

            Assert.Equal("Listed", Page.Get(5).Title);
            // Save adds the new page after the seeded one, and All lists them in that order.
            new Page { Title = "Saved", UrlRewrite = "saved" }.Save();
            Assert.Equal(new[] { "Listed", "Saved" }, Page.All().Select(p => p.Title));
            Page.ResetTestRepo();
            Assert.Empty(Page.All());
        }
    }
}

/*
 * Checks Page and its meta values against the site database. It covers how pages are made under a
 * type, the url slugs they get, their tree of children, saving, soft deletion versus destruction,
 * paging, and how meta values are named, edited and merged with a type's defaults. Most tests
 * write through one object, empty the caches and read back with Page.Get or GetByUrl. So they also
 * show where cached and stored reads differ, as with a deleted page that Get hides until the
 * caches are emptied.
 */
using System;
using System.Globalization;
using System.Linq;
using Britetec;
using Xunit;

namespace Cms.Tests
{
    public class PageTests : SiteTest
    {
        public PageTests(SiteDatabase db) : base(db)
        {
        }

        [Fact]
        public void PagesAreMadeFoundChangedAndDeletedAsATree()
        {
            var type = NewPageType("Article");
            // "Our  News!" becomes the url "our-news". The child "Our News" gives the same slug,
            // so its url gets its own id appended, as "our-news-" plus the id.
            var parent = Page.NewPage("Our  News!", null, type.Id);
            var twin = Page.NewPage("Our News", parent.Id, type.Id);
            var grandchild = Page.NewPage("Deep", twin.Id, type.Id);
            parent.AddMeta("Summary", "all the news");
            EmptyCaches();

            parent = Page.GetByUrl("our-news");
            // The page is credited to the current user and takes the type's default template.
            Assert.Equal(User.Current.Id, parent.AuthorId);
            Assert.Equal(type.DefaultTemplateId, parent.PageTemplateId);
            Assert.Equal("our-news-" + twin.Id, Page.Get(twin.Id).UrlRewrite);
            Assert.Equal(new[] { twin.Id }, parent.ChildrenPages.Select(p => p.Id));
            // ChildrenPages lists direct children only; ChildrenPagesAllLevel also reaches the
            // grandchild, listing the child before it.
            Assert.Equal(new[] { twin.Id, grandchild.Id }, parent.ChildrenPagesAllLevel.Select(p => p.Id));
            Assert.Equal(parent.Id, Page.Get(grandchild.Id).ParentPage.ParentPage.Id);

            parent.Title = "Changed";
            parent.Save();
            EmptyCaches();
            parent = Page.Get(parent.Id);
            Assert.Equal("Changed", parent.Title);

            // With all three flags set, the delete hides the page from Get at once. Once the
            // caches are emptied, the page and both its descendants read as deleted, and the
            // parent's meta rows are gone.
            parent.Delete(true, true, true);
            Assert.Null(Page.Get(parent.Id));
            EmptyCaches();
            Assert.True(new[] { parent.Id, twin.Id, grandchild.Id }.All(id => Page.Get(id).IsDeleted));
            Assert.False(PageMetum.Exists(m => m.PageId == parent.Id));

            // Destroy, unlike Delete, removes the row itself, whether called by key, by a
            // predicate or on an instance; afterwards Get gives null and Exists finds nothing.
            Page.Destroy(grandchild.Id);
            Assert.False(Page.Exists(p => p.Id == grandchild.Id));
            Assert.Null(Page.Get(grandchild.Id));
            Page.Destroy(p => p.Id == twin.Id);
            Assert.Null(Page.Get(twin.Id));
            Page.Get(parent.Id).Destroy();
            Assert.Null(Page.Get(parent.Id));
        }

        /// <summary>
        /// Comments saved after the caches are emptied must each appear once, in the order saved,
        /// when the page's comments are read.
        /// </summary>
        [Fact]
        public void RecordsSavedWhileTheirCacheIsColdAreCachedOnce()
        {
            NewPageType("News Article");
            // This overload takes the page type by name rather than by id.
            var page = Page.NewPage("Hello World", null, "News Article");
            EmptyCaches();
            foreach (var name in new[] { "Ann", "Bob" })
                new PageComment { PageId = page.Id, Name = name, Content = "Hi", PostedAt = DateTime.Now }.Save();

            Assert.Equal(new[] { "Ann", "Bob" }, page.PageComments.Select(c => c.Name));
        }

        [Fact]
        public void DeletingWithoutOnCacheLeavesTheSubtreeCachedAsDeleted()
        {
            var type = NewPageType("Note");
            var parent = Page.NewPage("Parent note", null, type.Id);
            var child = Page.NewPage("Child note", parent.Id, type.Id);

            // With the second flag false, Get still returns the parent and its child, both marked
            // deleted, rather than null.
            parent.Delete(true, false);

            Assert.True(Page.Get(parent.Id).IsDeleted);
            Assert.True(Page.Get(child.Id).IsDeleted);
        }

        [Fact]
        public void StaticDeleteMarksTheMatchingRowsDeleted()
        {
            var type = NewPageType("Memo");
            var memo = Page.NewPage("Memo to delete", null, type.Id);
            var kept = Page.NewPage("Memo to keep", null, type.Id);

            // Get gives null right after the predicate delete. Once the caches are emptied, the
            // row comes back marked deleted, while the page that did not match is untouched.
            Page.Delete(p => p.Title == "Memo to delete");
            Assert.Null(Page.Get(memo.Id));
            EmptyCaches();

            Assert.True(Page.Get(memo.Id).IsDeleted);
            Assert.False(Page.Get(kept.Id).IsDeleted);
        }

        [Fact]
        public void PagesArePagedByKeyOrByAColumn()
        {
            var type = NewPageType("Listing");
            foreach (var title in new[] { "b", "c", "a" }) Page.NewPage(title, null, type.Id);

            // Page indexes count from 0, so page 1 of size 2 holds the third and fourth keys: with
            // keys 1 to 5 it holds 3 and 4. Paging covers every Page row, not just this type's.
            var ids = Page.All().Select(p => p.Id).ToList().OrderBy(id => id).ToList();
            Assert.Equal(ids.Skip(2).Take(2), Page.GetPaged(1, 2).Select(p => p.Id));
            // The expected titles are sorted ordinally. A page size of 100 takes in every row only
            // while the table holds at most 100 pages.
            var titles = Page.All().ToList().Select(p => p.Title).OrderBy(t => t, StringComparer.Ordinal);
            Assert.Equal(titles, Page.GetPaged("Title", 0, 100).Select(p => p.Title));
        }

        [Fact]
        public void MetaIsAddedReadAndEdited()
        {
            var page = Page.NewPage("Priced", null, NewPageType("Goods").Id);
            page.AddMeta("Price", 10);
            page.AddMeta("price", 99);

            // HasMeta and GetMeta match names without regard to case, and GetMeta also trims them.
            // So " price " finds the value edited through "Price", which reads back as the text
            // "12".
            Assert.True(page.HasMeta("PRICE"));
            Assert.False(page.HasMeta("Weight"));
            page.EditMeta("Price", 12);
            EmptyCaches();
            Assert.Equal("12", Page.Get(page.Id).GetMeta(" price ").Value);
            Assert.Null(page.GetMeta("Weight"));

            var culture = CultureInfo.CurrentCulture;
            // Under en-GB the day comes before the month. The day and month here are both 12 or
            // less, so a swap would give another valid date and fail the check. The culture is
            // restored in finally so later tests run under the old one.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                var date = new PageMetum { DateTimeValue = new DateTime(2026, 3, 4) };
                Assert.Equal(new DateTime(2026, 3, 4), date.DateTimeValue);
                // Setting null clears the value, and it reads back as null.
                date.DateTimeValue = null;
                Assert.Null(date.DateTimeValue);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PageMetasJoinThePageValuesWithTheTypeDefaultsByTab()
        {
            // Colour is a default with no tab and Size is a default on the "Sizes" tab; the page
            // stores only its own Size of "L".
            var type = NewPageType("Shirt");
            var tab = new PageTypeTab { PageTypeId = type.Id, Name = "Sizes", Position = 1 };
            tab.Save();
            var stringType = DynamicDataType.Get(d => d.Name == "string").Id;
            var colour = new PageMetaDefault { PageTypeId = type.Id, Name = "Colour", Value = "red", DataTypeId = stringType };
            colour.Save();
            var size = new PageMetaDefault { PageTypeId = type.Id, Name = "Size", Value = "M", DataTypeId = stringType, TabId = tab.Id };
            size.Save();
            var page = Page.NewPage("Blue shirt", null, type.Id);
            page.AddMeta("Size", "L");
            EmptyCaches();

            page = Page.Get(page.Id);
            var metas = page.PageMetas;
            // PageMetas fills Colour from its default, keeping the default's id. For Size it takes
            // the page's own "L" over the default "M".
            Assert.Equal("red", metas.Single(m => m.Name == "Colour").Value);
            Assert.Equal(colour.Id, metas.Single(m => m.Name == "Colour").PageMetaDefaultId);
            Assert.Equal("L", metas.Single(m => m.Name == "Size").Value);
            // The tab id narrows the lookup to the metas on that tab.
            Assert.Equal("L", page.GetMeta("Size", tab.Id).Value);
            EmptyCaches();
            // Only one row is stored for the page, the Size value. It carries the Size default's
            // id, though AddMeta was given none.
            Assert.Equal(size.Id, PageMetum.All().Single(m => m.PageId == page.Id).PageMetaDefaultId);
        }

        [Fact]
        public void DeletingADefaultCanDeleteThePageValuesThatReferToIt()
        {
            var type = NewPageType("Poster");
            var stringType = DynamicDataType.Get(d => d.Name == "string").Id;
            var width = new PageMetaDefault { PageTypeId = type.Id, Name = "Width", Value = "1", DataTypeId = stringType };
            width.Save();
            var page = Page.NewPage("Big poster", null, type.Id);
            // The last argument links this value to the Width default.
            page.AddMeta("Width", "", "9", stringType, "", width.Id);

            // With both flags set, deleting the default also removes the page value that refers to
            // it.
            width.Delete(true, true);
            EmptyCaches();

            Assert.False(PageMetaDefault.Exists(d => d.Id == width.Id));
            Assert.False(PageMetum.Exists(m => m.PageId == page.Id));
        }
    }
}

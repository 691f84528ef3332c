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
        public void SavedPageIsReadBack()
        {
            var type = NewPageType("Article");
            var page = new Page { Title = "Hello", UrlRewrite = "hello", PageTypeId = type.Id, DateCreated = System.DateTime.Now };
            page.Save();
            EmptyCaches();
            var read = Page.Get(page.Id);
            Assert.Equal("hello", read.UrlRewrite);
            Assert.Equal(type.Id, read.PageTypeId);
        }
    }
}

/*
 * Checks page types, data types, templates and comments. Links between types and templates are
 * written with raw SQL and read back through PageType's properties. The lookups by name ignore
 * case and surrounding spaces and give null for an unknown name.
 */
using System.Linq;
using Britetec;
using Xunit;

namespace Cms.Tests
{
    public class PageTypeTests : SiteTest
    {
        public PageTypeTests(SiteDatabase db) : base(db)
        {
        }

        [Fact]
        public void TypesNameTheirAllowedChildTypesTemplatesAndMeta()
        {
            var section = NewPageType("Section");
            var story = NewPageType("Story");
            // These rows allow Story under Section and give Section the template found by the name
            // "FOF".
            Db.Execute("INSERT INTO tblAllowPageTypes (ParentId, ChildrenId) VALUES (" + section.Id + ", " + story.Id + ")");
            Db.Execute("INSERT INTO tblPageTypeTemplates (PageTypeId, PageTemplateId) VALUES (" + section.Id + ", " + PageTemplate.GetbyName("FOF") + ")");
            new PageMetaDefault { PageTypeId = section.Id, Name = "Colour", DataTypeId = 1 }.Save();
            EmptyCaches();

            // Get by name gives a nullable id, trimming the name and ignoring case; Get by that id
            // then loads the type.
            section = PageType.Get(PageType.Get(" sECTION ").Value);
            Assert.Equal(new[] { story.Id }, section.PageTypesAllow.Select(t => t.Id));
            Assert.Equal(new[] { "Story" }, section.AllowPageTypeNames);
            Assert.Equal(new[] { "FOF" }, section.AllowPageTemplates.Select(t => t.Name));
            Assert.True(section.HasMeta("colour"));
            // Story has no default named Colour, so the meta belongs only to the type that
            // declared it.
            Assert.False(story.HasMeta("colour"));
            Assert.Null(PageType.Get("Nothing"));
        }

        [Fact]
        public void DataTypesAreFoundByName()
        {
            // GetId trims and ignores case like the lookups above, and gives null for "blob",
            // which names no data type.
            Assert.Equal(DynamicDataType.Get(d => d.Name == "string").Id, Britetec.Cms.Subsonic.Extensions.DynamicDataType.GetId(" STRING "));
            Assert.Null(Britetec.Cms.Subsonic.Extensions.DynamicDataType.GetId("blob"));
        }

        [Fact]
        public void TemplatesAreMadeAndFoundByName()
        {
            PageTemplate.NewTemplate("Gallery", "Pictures in a grid");
            EmptyCaches();

            // The leading space and the lower case still find "Gallery".
            var id = PageTemplate.GetbyName(" gallery");
            Assert.Equal("Pictures in a grid", PageTemplate.Get(id.Value).Description);
            Assert.Null(PageTemplate.GetbyName("Unknown"));
        }

        [Fact]
        public void CommentsBelongToTheirPageUntilDeleted()
        {
            var page = Page.NewPage("Discussed", null, NewPageType("Forum").Id);
            var comment = new PageComment { PageId = page.Id, Name = "Ann", Content = "Nice", PostedAt = System.DateTime.Now };
            comment.Save();
            EmptyCaches();

            comment = Page.Get(page.Id).PageComments.Single();
            Assert.Equal("Nice", comment.Content);
            comment.Delete();
            // Deleting drops the comment from the shared PageComment.Cache as well as from the
            // table.
            Assert.DoesNotContain(PageComment.Cache, c => c.PageId == page.Id);
            Assert.False(PageComment.Exists(c => c.PageId == page.Id));
        }
    }
}

using System.Collections.Generic;

namespace Britetec
{
    /// <summary>
    /// Allows the template PageTemplateId for pages of the type PageTypeId.
    /// </summary>
    public partial class PageTypeTemplate
    {
        public int Id { get; set; }
        public int PageTypeId { get; set; }
        public int PageTemplateId { get; set; }

        public static List<PageTypeTemplate> Cache
        {
            get { return TableCache.Get<PageTypeTemplate>("tblPageTypeTemplates"); }
            set { if (value == null) TableCache.Clear("tblPageTypeTemplates"); }
        }
    }
}

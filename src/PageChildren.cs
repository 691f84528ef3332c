using System.Collections.Generic;

namespace Britetec
{
    /// <summary>
    /// Links the page ChildId to the page ParentId.
    /// </summary>
    public partial class PageChildren
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public int? ChildId { get; set; }

        /// <summary>
        /// The child page.
        /// </summary>
        public Page Children
        {
            get { return Page.Get(p => p.Id == ChildId); }
        }

        public static List<PageChildren> Cache
        {
            get { return TableCache.Get<PageChildren>("tblPageChildrens"); }
            set { if (value == null) TableCache.Clear("tblPageChildrens"); }
        }
    }
}

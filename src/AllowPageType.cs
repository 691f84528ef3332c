using System.Collections.Generic;

namespace Britetec
{
    /// <summary>
    /// Allows pages of the type ChildrenId under pages of the type ParentId.
    /// </summary>
    public partial class AllowPageType
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public int ChildrenId { get; set; }

        /// <summary>
        /// The allowed child page type.
        /// </summary>
        public PageType Children
        {
            get { return PageType.Get(ChildrenId); }
        }

        public static List<AllowPageType> Cache
        {
            get { return TableCache.Get<AllowPageType>("tblAllowPageTypes"); }
            set { if (value == null) TableCache.Clear("tblAllowPageTypes"); }
        }
    }
}

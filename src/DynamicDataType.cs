using System;
using System.Collections.Generic;
using System.Linq;

namespace Britetec
{
    /// <summary>
    /// A data type that page meta values and their defaults hold, such as "string".
    /// </summary>
    public partial class DynamicDataType
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public static DynamicDataType Get(int pk)
        {
            return Get(p => p.Id == pk);
        }

        public static DynamicDataType Get(Func<DynamicDataType, bool> expression)
        {
            return Cache.FirstOrDefault(expression);
        }

        public static List<DynamicDataType> Cache
        {
            get { return TableCache.Get<DynamicDataType>("tblDynamicDataTypes"); }
            set { if (value == null) TableCache.Clear("tblDynamicDataTypes"); }
        }
    }
}

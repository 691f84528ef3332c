using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Caching;

namespace Britetec
{
    /// <summary>
    /// Keeps all the rows of a table in HttpContext.Current.Cache under the table's name for thirty
    /// days, as the record classes' Cache properties do.
    /// </summary>
    internal static class TableCache
    {
        public static List<T> Get<T>(string tableName)
        {
            if (HttpContext.Current.Cache[tableName] == null)
                HttpContext.Current.Cache.Add(tableName, new SeltaLixDB().GetQuery<T>().ToList(), null, DateTime.Now.AddDays(30), TimeSpan.Zero, CacheItemPriority.Normal, null);
            return (List<T>)HttpContext.Current.Cache[tableName];
        }

        public static void Clear(string tableName)
        {
            HttpContext.Current.Cache.Remove(tableName);
        }
    }
}

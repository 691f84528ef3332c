/*
 * Looks up a dynamic data type by name, ignoring case and surrounding spaces on both sides, and
 * returns its Id, or null when nothing matches.
 */
using System;
using SubSonic;
using SubSonic.Repository;
using SubSonic.Query;
using System.Xml.Linq;

namespace Britetec.Cms.Subsonic.Extensions
{
    public class DynamicDataType
    {
        public static int? GetId(string name)
        {
            var t = Britetec.DynamicDataType.Get(p => p.Name.ToLower().Trim() == name.ToLower().Trim());
            if (t != null)
            {
                return t.Id;
            }
            else
                return null;
        }
    }
}

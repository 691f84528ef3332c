/*
 * Reads appSettings entries: HasSetting tells whether a name is present, and Get converts that
 * entry's string value to T through ChangeTypeTo.
 */
using System.Configuration;
using SubSonic.Extensions;

namespace Britetec.Cms.Classes.Ext
{
    /// <summary>
    /// The application's appSettings.
    /// </summary>
    public static class Setting
    {
        public static bool HasSetting(string name)
        {
            return ConfigurationManager.AppSettings[name] != null;
        }

        public static T Get<T>(string name)
        {
            return ConfigurationManager.AppSettings[name].ChangeTypeTo<T>();
        }
    }
}

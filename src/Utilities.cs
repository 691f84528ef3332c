using System;
using System.Linq;

namespace Britetec
{
    public static class Utilities
    {
        /// <summary>
        /// The URL segment for a page title: its words in lower case joined by '-', keeping only
        /// letters, digits and '-'.
        /// </summary>
        public static string GetUrlRewrite(string title)
        {
            var words = title.ToLower()
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => new string(w.Where(c => char.IsLetterOrDigit(c) || c == '-').ToArray()))
                .Where(w => w.Length > 0);
            return string.Join("-", words);
        }
    }
}

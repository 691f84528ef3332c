/*
 * Maps a tblUsers account row and looks accounts up over the whole table, which TableCache loads
 * into HttpContext.Current.Cache and keeps for thirty days. Current matches the request's
 * authenticated identity name against Username.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Britetec
{
    /// <summary>
    /// A site account (tblUsers).
    /// </summary>
    public partial class User
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int SaltKey { get; set; }
        public string Email { get; set; }
        public int RoleId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string City { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Telephone { get; set; }
        public string MobilePhone { get; set; }
        public DateTime RegisteredDate { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsActived { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastLogin { get; set; }
        public string ActivationCode { get; set; }

        /// <summary>
        /// Runs expression over the cached rows in memory; no match gives null, and two or more
        /// matches throw InvalidOperationException.
        /// </summary>
        public static User SingleOrDefault(Func<User, bool> expression)
        {
            return Cache.SingleOrDefault(expression);
        }

        /// <summary>
        /// The signed-in user of the current request; null when nobody is signed in.
        /// </summary>
        public static User Current
        {
            get
            {
                // Reading HttpContext.Current here means this throws outside a request when no
                // context has been set.
                var principal = HttpContext.Current.User;
                if (principal == null || !principal.Identity.IsAuthenticated) return null;
                // String == is ordinal and case-sensitive, so an identity named "Admin" does not
                // find the row "admin".
                return SingleOrDefault(u => u.Username == principal.Identity.Name);
            }
        }

        /// <summary>
        /// Assigning null removes the table from the cache so the next get reads it from the
        /// database again; any other value is ignored.
        /// </summary>
        public static List<User> Cache
        {
            get { return TableCache.Get<User>("tblUsers"); }
            set { if (value == null) TableCache.Clear("tblUsers"); }
        }
    }
}

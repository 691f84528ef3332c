using System;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Britetec;
using SubSonic.DataProviders;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cms.Tests
{
    /// <summary>A SQLite file made from the schema, with the user the tests sign in as.</summary>
    public class SiteDatabase : IDisposable
    {
        public readonly string FileName = Path.GetTempFileName();
        public readonly IDataProvider Provider;

        public SiteDatabase()
        {
            Provider = ProviderFactory.GetProvider("Data Source=" + FileName, "Mono.Data.Sqlite");
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            Execute("INSERT INTO tblUsers (Username, Password, SaltKey, Email, RoleId, RegisteredDate, IsDeleted, IsActived, DateCreated, LastLogin) " +
                    "VALUES ('tester', '-', 0, 'tester@localhost', 1, '2020-01-01', 0, 1, '2020-01-01', '2020-01-01')");
        }

        public object Execute(string sql)
        {
            using (var command = Provider.CreateCommand())
            using (var connection = command.Connection)
            {
                command.CommandText = sql;
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            File.Delete(FileName);
        }
    }

    /// <summary>
    /// Each test runs in a request of an ASP.NET application domain's own (the host's part), with
    /// session state and the user "tester" signed in, on its class's database, with empty caches.
    /// </summary>
    public abstract class SiteTest : IClassFixture<SiteDatabase>
    {
        protected readonly SiteDatabase Db;

        static SiteTest()
        {
            var domain = AppDomain.CurrentDomain;
            var dir = domain.BaseDirectory.TrimEnd('/') + "/";
            domain.SetData(".appPath", dir);
            domain.SetData(".appVPath", "/");
            domain.SetData(".appId", "cms-tests");
            domain.SetData(".hostingVirtualPath", "/");
            domain.SetData(".hostingInstallDir", dir);
            // As ApplicationHost marks its domains, so that Mono reads the application's web.config.
            domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        }

        protected SiteTest(SiteDatabase db)
        {
            Db = db;
            SeltaLixDB.DefaultDataProvider = db.Provider;
            NewRequest();
            EmptyCaches();
        }

        /// <summary>A new request, with a new session, sending the given cookie.</summary>
        protected static void NewRequest(HttpCookie cookie = null)
        {
            var context = new HttpContext(new SimpleWorkerRequest("default.aspx", "", new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("id",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies,
                SessionStateMode.InProc, false));
            context.User = new GenericPrincipal(new GenericIdentity("tester"), null);
            if (cookie != null) context.Request.Cookies.Add(cookie);
            HttpContext.Current = context;
        }

        /// <summary>Later reads then come from the database.</summary>
        protected static void EmptyCaches()
        {
            Page.Cache = null;
            PageType.Cache = null;
            PageTemplate.Cache = null;
            PageTypeTab.Cache = null;
            PageMetum.Cache = null;
            PageMetaDefault.Cache = null;
            PageComment.Cache = null;
            DynamicDataType.Cache = null;
            AllowPageType.Cache = null;
            PageTypeTemplate.Cache = null;
            PageChildren.Cache = null;
            User.Cache = null;
        }

        protected static PageType NewPageType(string name)
        {
            var type = new PageType { Name = name, DefaultTemplateId = PageTemplate.GetbyName("Cart") };
            type.Save();
            return type;
        }
    }
}

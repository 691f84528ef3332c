/*
 * Boots a console process into an ASP.NET application domain rooted at the folder above the
 * executable's own. It then fakes one request, setting a session, a signed-in "admin" user and
 * HttpContext.Current before any library call. On first run it builds the SQLite database from
 * schema.sql and adds the admin account. It then walks through a page type, two same-titled pages,
 * page meta, a cart, routing and an image URL, printing each result.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using Britetec;
using SubSonic.DataProviders;

namespace CmsExample
{
    /// <summary>
    /// Runs the library inside an ASP.NET application domain over this folder (web.config, bin,
    /// App_Data), on SQLite. The request, its session and the signed-in user are made here, standing
    /// in for the web server and the site's sign-in.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            try
            {
                // Trimming the trailing separator makes GetDirectoryName return the parent: a base
                // of /app/bin/ gives /app, where without the trim the result would stay /app/bin.
                var site = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
                // Runner is built inside the new application domain, and because it is a
                // MarshalByRefObject, Run executes there through a proxy.
                var runner = (Runner)ApplicationHost.CreateApplicationHost(typeof(Runner), "/", site);
                runner.Run();
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                // Any failure, including one raised inside the other domain, is printed and turns
                // into exit code 1.
                return 1;
            }
        }
    }

    public class Runner : MarshalByRefObject
    {
        public void Run()
        {
            // The page's output goes to a StringWriter that nothing reads.
            var context = new HttpContext(new SimpleWorkerRequest("default.aspx", "", new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("example",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies,
                SessionStateMode.InProc, false));
            // A GenericIdentity with a non-empty name reports IsAuthenticated, so User.Current
            // looks up the tblUsers row named admin; the null roles array leaves the user in no
            // role.
            context.User = new GenericPrincipal(new GenericIdentity("admin"), null);
            // This must come before any library call, since TableCache and User.Current read
            // HttpContext.Current.
            HttpContext.Current = context;

            var dataDir = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            if (!File.Exists(Path.Combine(dataDir, "cms.db")))
            {
                Directory.CreateDirectory(dataDir);
                Execute(File.ReadAllText(Path.Combine(HttpRuntime.BinDirectory, "schema.sql")));
                // Username must equal the identity name set above, or User.Current finds no row
                // and returns null.
                Execute("INSERT INTO tblUsers (Username, Password, SaltKey, Email, RoleId, RegisteredDate, IsDeleted, IsActived, DateCreated, LastLogin) " +
                        "VALUES ('admin', '-', 0, 'admin@localhost', 1, '2020-01-01', 0, 1, '2020-01-01', '2020-01-01')");
                Console.WriteLine("Made App_Data/cms.db from schema.sql");
            }

            var typeId = PageType.Get("Product");
            if (typeId == null)
            {
                var type = new PageType { Name = "Product", DefaultTemplateId = PageTemplate.GetbyName("FOF") };
                type.Save();
                typeId = type.Id;
            }
            Console.WriteLine("Page type Product: " + typeId);

            // Two pages are made with the same title so the URL segment each one gets can be
            // compared in the output.
            var product = Page.NewPage("Blue Mug", null, typeId.Value);
            var second = Page.NewPage("Blue Mug", null, typeId.Value);
            Console.WriteLine("Pages: /" + product.UrlRewrite + " and /" + second.UrlRewrite + ", by " + product.Author.Username);

            product.AddMeta("Price", "9.50");
            Console.WriteLine("Price of " + product.Title + ": " + product.GetMeta("Price").Value);

            var cart = Orders.Current ?? Orders.CreateNewCart(Page.GetByUrl("orders").Id);
            cart.AddToCart(product.Id, 1);
            cart.AddToCart(product.Id, 2);
            foreach (var item in cart.OrderItems)
                Console.WriteLine("Cart " + cart.Title + ": " + item.Title + " x " + item.GetMeta("Quantity").Value + " at " + item.GetMeta("Price").Value);

            var routeData = new RouteData();
            // The page's URL segment goes in the controller slot; the values are printed after
            // RouteRequest so that any it changed show.
            routeData.Values["controller"] = product.UrlRewrite;
            routeData.Values["action"] = "index";
            var request = new RequestContext(new HttpContextWrapper(context), routeData);
            Britetec.Cms.UrlRewrite.RouteRequest(request);
            Console.WriteLine("Route: " + string.Join(", ", routeData.Values.Select(v => v.Key + " = " + v.Value)));

            Console.WriteLine("Logo: " + new UrlHelper(request).CmsAreaImage("logo.png"));
        }

        static void Execute(string sql)
        {
            // The connection is taken from the command so the using block disposes it too; it is
            // opened only just before the statement runs.
            using (var command = ProviderFactory.GetProvider("Britetec").CreateCommand())
            using (var connection = command.Connection)
            {
                command.CommandText = sql;
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}

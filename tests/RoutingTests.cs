/*
 * Tests for UrlRewrite.RouteRequest, which rewrites route values in place. A controller segment
 * naming a live page becomes Home/Page with that page's id, and "tag" becomes Home/Tag with the
 * action as id. Deleted pages, other controllers, and requests with Cms.EnableUrlRewrite off keep
 * their controller. The last test checks the CMS area asset URL helpers.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Britetec;
using Britetec.Cms;
using Xunit;

namespace Cms.Tests
{
    public class RoutingTests : SiteTest
    {
        public RoutingTests(SiteDatabase db) : base(db)
        {
        }

        /// <summary>
        /// Fills controller and action as a route match would, then passes them with the current
        /// HttpContext to RouteRequest, which edits routeData.Values in place.
        /// </summary>
        static RouteValueDictionary Route(string controller, string action)
        {
            var routeData = new RouteData();
            routeData.Values["controller"] = controller;
            routeData.Values["action"] = action;
            UrlRewrite.RouteRequest(new RequestContext(new HttpContextWrapper(HttpContext.Current), routeData));
            return routeData.Values;
        }

        [Fact]
        public void TagsAndPageUrlsGoToTheHomeController()
        {
            var page = Page.NewPage("About Us", null, NewPageType("Info").Id);

            var tag = Route("tag", "news");
            Assert.Equal(new object[] { "Home", "Tag", "news" }, new[] { tag["controller"], tag["action"], tag["id"] });
            // The page was created as "About Us", and the test expects the segment "About-Us" to
            // find it.
            var about = Route("About-Us", "index");
            Assert.Equal(new object[] { "Home", "Page", page.Id }, new[] { about["controller"], about["action"], about["id"] });
        }

        [Fact]
        public void DeletedPagesAndOtherControllersKeepTheirRoute()
        {
            // The page is deleted right after it is made, so its segment is expected to stay
            // unrewritten.
            Page.NewPage("Old Offer", null, NewPageType("Offer").Id).Delete(false, false);

            Assert.Equal("old-offer", Route("old-offer", "index")["controller"]);
            Assert.Equal("account", Route("account", "login")["controller"]);
        }

        [Fact]
        public void WithTheSettingOffRoutesStay()
        {
            Page.NewPage("Contact", null, NewPageType("Form").Id);
            var settings = ConfigurationManager.AppSettings;
            // AppSettings is normally read-only, so clearing its non-public IsReadOnly flag lets
            // the test write the setting.
            var readOnly = typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            readOnly.SetValue(settings, false, null);
            try
            {
                settings["Cms.EnableUrlRewrite"] = "false";
                Assert.Equal("contact", Route("contact", "index")["controller"]);
            }
            finally
            {
                // Sets the setting back to "true" even when the assertion fails.
                settings["Cms.EnableUrlRewrite"] = "true";
            }
        }

        [Fact]
        public void AreaAssetUrlsAreUnderTheApplication()
        {
            var url = new UrlHelper(new RequestContext(new HttpContextWrapper(HttpContext.Current), new RouteData()));

            // The expected paths begin at "/" because the application's virtual path is "/".
            Assert.Equal("/Areas/Cms/Assets/Images/logo.png", url.CmsAreaImage("logo.png"));
            Assert.Equal("/Areas/Cms/Assets/Css/site.css", url.CmsAreaStylesheet("site.css"));
            Assert.Equal("/Areas/Cms/Assets/Js/site.js", url.CmsAreaJavascript("site.js"));
        }
    }
}

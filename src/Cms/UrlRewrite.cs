/*
 * Remaps MVC route values in place when the Cms.EnableUrlRewrite setting exists and is true.
 * Controller tag becomes Home.Tag with the action as id; a controller matching a cached,
 * non-deleted page's rewrite value becomes Home.Page with its id.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Britetec.Cms.Classes.Ext;

namespace Britetec.Cms
{
	public class UrlRewrite
	{
		public static RequestContext RouteRequest(RequestContext requestContext) {
			if (Setting.HasSetting("Cms.EnableUrlRewrite") && Setting.Get<bool>("Cms.EnableUrlRewrite")) {
				string controller = requestContext.RouteData.Values["controller"].ToString().ToLower();
				string action = requestContext.RouteData.Values["action"].ToString().ToLower();

				if (!string.IsNullOrEmpty(controller)) {
					if (controller.Equals("tag", StringComparison.InvariantCultureIgnoreCase)) {
						// Redirect to Tag route.
						requestContext.RouteData.Values["controller"] = "Home";
						requestContext.RouteData.Values["action"] = "Tag";
						requestContext.RouteData.Values["id"] = action;
					}

					// Uses the original lower-cased controller, so a page whose rewrite value is
					// tag overrides the Tag remap above.
					Page page = Page.Cache.FirstOrDefault(p => p.UrlRewrite.ToLower().Equals(controller) && !p.IsDeleted);

					if (page != null) {
						requestContext.RouteData.Values["controller"] = "Home";
						requestContext.RouteData.Values["action"] = "Page";
						requestContext.RouteData.Values["id"] = page.Id;
					}
				}
			}

			return null;
		}
	}
}

/*
 * Extension methods on UrlHelper that build application-relative URLs for files in the Cms area's
 * Assets Images, Css and Js folders; fileName is appended unchanged and resolved by Content.
 */
using System.Web.Mvc;

namespace System
{
    public static class UrlHelperExtension
    {
        public static string CmsAreaImage(this UrlHelper helper, string fileName)
        {
            return helper.Content("~/Areas/Cms/Assets/Images/" + fileName);
        }
        public static string CmsAreaStylesheet(this UrlHelper helper, string fileName)
        {
            return helper.Content("~/Areas/Cms/Assets/Css/" + fileName);
        }
        public static string CmsAreaJavascript(this UrlHelper helper, string fileName)
        {
            return helper.Content("~/Areas/Cms/Assets/Js/" + fileName);
        }

    }
}

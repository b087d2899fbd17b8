// Stand-in for the Microsoft.AspNet.FriendlyUrls package, which NuGet does not serve here.
// EnableFriendlyUrls serves an extensionless URL (/Mainmenu, /approve/Page?user=...) from the
// .aspx page of the same path (matched case-insensitively, as on Windows).
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Routing;

namespace Microsoft.AspNet.FriendlyUrls
{
    public static class FriendlyUrlsExtensions
    {
        public static void EnableFriendlyUrls(this RouteCollection routes)
        {
            routes.Add(new FriendlyUrlRoute());
        }
    }

    public class FriendlyUrlRoute : RouteBase
    {
        public override RouteData GetRouteData(HttpContextBase httpContext)
        {
            string path = httpContext.Request.AppRelativeCurrentExecutionFilePath.TrimEnd('/');
            if (path.Length < 3 || Path.HasExtension(path))
                return null;
            string file = httpContext.Server.MapPath(path + ".aspx");
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
                return null;
            string found = Directory.GetFiles(dir, "*.aspx")
                .FirstOrDefault(f => string.Equals(f, file, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                return null;
            string page = path.Substring(0, path.LastIndexOf('/') + 1) + Path.GetFileName(found);
            return new RouteData(this, new PageRouteHandler(page, false));
        }

        public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
        {
            return null;
        }
    }
}

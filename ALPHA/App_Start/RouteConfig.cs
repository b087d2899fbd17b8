/*
 * Adds the friendly-URL route, which serves extensionless URLs from the matching .aspx pages.
 */
using Microsoft.AspNet.FriendlyUrls;

namespace ALPHA.App_Start
{
    public static class RouteConfig
    {
        public static void RegisterRoutes(System.Web.Routing.RouteCollection routes)
        {
            routes.EnableFriendlyUrls();
        }
    }
}

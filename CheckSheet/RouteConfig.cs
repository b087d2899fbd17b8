/*
 * Turns on extensionless friendly URLs for all requests routed through the given route collection.
 */
using Microsoft.AspNet.FriendlyUrls;

namespace CheckSheet
{
    public static class RouteConfig
    {
        public static void RegisterRoutes(System.Web.Routing.RouteCollection routes)
        {
            routes.EnableFriendlyUrls();
        }
    }
}

/*
 * Turns on attribute routing for Web API only; no convention routes are mapped.
 */
using System.Web.Http;

namespace ALPHA.App_Start
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
        }
    }
}

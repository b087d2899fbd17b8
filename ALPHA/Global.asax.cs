using System;
using System.Web;
using System.Web.Http;

namespace ALPHA
{
    public class Global : HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            // Code that runs on application startup
        	App_Start.AuthConfig.RegisterOpenAuth();
            App_Start.RouteConfig.RegisterRoutes(System.Web.Routing.RouteTable.Routes);
            // RouteConfig routes enter the shared route table first, so they are matched before
            // the Web API routes added here.
            GlobalConfiguration.Configure(App_Start.WebApiConfig.Register);
        }

        void Application_End(object sender, EventArgs e)
        {
            //  Code that runs on application shutdown

        }

        void Application_Error(object sender, EventArgs e)
        {
            // Code that runs when an unhandled error occurs

        }
    }
}

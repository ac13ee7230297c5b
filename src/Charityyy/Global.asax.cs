/*
 * At start-up registers the global MVC filters, then the routes, before any request is handled.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Charityyy
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}

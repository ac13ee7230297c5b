/*
 * Starts the Web API service by handing WebApiConfig.Register to the global configuration once.
 */
using System.Web.Http;

namespace CharityServices
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}

/*
 * Defines a Web API controller whose parameterless GET returns the same fixed string on every
 * request.
 */
using System.Web;
using System.Web.Http;

namespace CharityServices.Controllers
{
    class test
    {
        public string first { get; set; }
        public string last { get; set; }
    }
    public class DefaultController : ApiController
    {
        public string Get() {

            return "jordan";
             
        
        }

    }
}

using System;
using System.Web;

namespace PortalBelrevex
{
    public class Global : HttpApplication
    {
        /// <summary>
        /// Under Mono, a Response.Redirect whose thread abort a page's catch turns into a new
        /// exception arrives here as an error; the redirect that the page asked for goes out.
        /// </summary>
        protected void Application_Error(object sender, EventArgs e)
        {
            if (Response.RedirectLocation != null)
            {
                Server.ClearError();
                Response.ClearContent();
                Response.StatusCode = 302;
            }
        }
    }
}

/*
 * Application class for the site; Application_Start runs when the application starts and has an
 * empty body.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.IO;   // utile pour lecture fichiers textes



using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ShowListe
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(Object sender, EventArgs e)
        {
        }


    }
}

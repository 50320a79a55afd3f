/*
 * Sets a typed order number to the status "30 - Prête" through Procedures.changeStatut. Unlike the
 * other pages, a session with no role is sent to Connection.aspx instead of NotConnected.html.
 */
using System;
using System.Web;
using System.IO;   // utile pour lecture fichiers textes
using System.Web.UI; //utile pour event client
using System.Data.SqlClient;


using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ShowListe
{
    public partial class RetourCdp : System.Web.UI.Page
    {
        



        protected void Page_Load(object sender, EventArgs e)
        {


            if (Session["role"] == null) Response.Redirect("Connection.aspx");
        

            }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Procedures.changeStatut(numOrdreBox.Text, "30 - Prête");
        }
    }
}

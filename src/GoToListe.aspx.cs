/*
 * Sends a connected user to Liste.aspx, with the text box value as the statut query parameter.
 * Page_Load first sends a session with no role to NotConnected.html.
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
    public partial class GoToListe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // By default Response.Redirect ends the response, so nothing else on the page runs for
            // a session without a role.
            if (Session["role"] == null) Response.Redirect("NotConnected.html");
        

        }

        protected void goToListeButton_Click(object sender, EventArgs e)
        {
            Response.Redirect("Liste.aspx?statut="+tableBox.Text);
        }
    }

}

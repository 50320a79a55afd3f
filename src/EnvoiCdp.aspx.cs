/*
 * For a visitor whose session has a role, the button passes the numOrdreBox text and the status
 * "10 - Enregistrée" to Procedures.changeStatut.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ShowListe
{
    public partial class EnvoiCdp : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["role"] == null) Response.Redirect("NotConnected.html");
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Procedures.changeStatut(numOrdreBox.Text, "10 - Enregistrée");
        }
    }
}

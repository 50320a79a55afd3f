/*
 * For a visitor whose session has a role, the button passes the batBox text and the status "70 -
 * Terminée" to Procedures.changeStatut.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ShowListe
{
    public partial class TerminerCommande : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["role"] == null) Response.Redirect("Connection.aspx");
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Procedures.changeStatut(batBox.Text, "70 - Terminée");
        }
    }
}

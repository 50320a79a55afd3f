/*
 * Only a role check: without a session role, the request is redirected to Connection.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ShowListe
{
    public partial class SaisieOF : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["role"] == null) Response.Redirect("Connection.aspx");
        }
    }
}

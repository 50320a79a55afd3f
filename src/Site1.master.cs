/*
 * Master page shared by the content pages. Its load check sends any session without a role to
 * Connection.aspx, its menu buttons hand the request to another page on the server, and logout
 * empties the session. The iframe property lets content pages reach the content iframe, and
 * visibility_conges reveals the congesListeNb counter button.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ShowListe
{
    public partial class Site1 : System.Web.UI.MasterPage
    {
        public System.Web.UI.HtmlControls.HtmlControl iframe
        {
            get { return content; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["role"] == null) Response.Redirect("Connection.aspx");
        }

        protected void saisieOFButton_Click(object sender, EventArgs e)
        {
            // Server.Transfer with true keeps the posted form and query string available to the
            // target page, and the browser address stays the same; every menu button below works
            // this way.
            Server.Transfer("SaisieOF.aspx", true);
        }

        protected void saisieCommandeButton_Click(object sender, EventArgs e)
        {
            Server.Transfer("SaisieCommande.aspx", true);
        }

        protected void EnvoyerOFChefDeProjetButton_Click(object sender, EventArgs e)
        {
            Server.Transfer("EnvoiCdp.aspx", true);
        }

        protected void EnvoyerOFGraphisteButton_Click(object sender, EventArgs e)
        {
            Server.Transfer("EnvoiProd.aspx", true);
        }

        protected void EnvoyerBATChefDeProjetButton_Click(object sender, EventArgs e)
        {
            Server.Transfer("RetourCDP.aspx", true);
        }

        protected void EnvoyerBATClientButton_Click(object sender, EventArgs e)
        {
            Server.Transfer("EnvoiAnnonceur.aspx", true);
        }

        protected void TerminerCommandeButton_Click(object sender, EventArgs e)
        {
            Server.Transfer("TerminerCommande.aspx", true);
        }

        //Afficher le compteur de la liste des congés
        public void visibility_conges()
        {
            congesListeNb.Visible = true;
        }

        protected void deconnexionButton_Click(object sender, EventArgs e)
        {
            // The session is cleared before redirecting, so the role check on the next page sends
            // the user back to login.
            Session.Clear();
            Response.Redirect("Connection.aspx");
        }
    }
}

/*
 * Logs a user in: the session id and the typed login and password go to Procedures.login, and any
 * row the reader returns counts as success. On success the role and ERP codes are stored in
 * Session and the user goes to the menu; otherwise the page shows a refusal message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace ShowListe
{
    public partial class Connection : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        //Connexion : garde en session le role et les identifiants ERP de l'utilisateur
        protected void connexionBouton_Click(object sender, EventArgs e)
        {
            SqlDataReader reader = Procedures.login(Session.SessionID, loginBox.Text, passwordBox.Text);

            if (reader.Read())
            {
                Session["role"] = reader["role"].ToString();
                Session["tirid"] = (int)reader["tirid"];
                Session["tiridRep"] = (int)reader["tiridRep"];
                Session["tircode"] = reader["tircode"].ToString();
                // The reader is closed before Response.Redirect because Redirect(url) ends the
                // response, so code after it does not run.
                reader.Close();
                Response.Redirect("Menu.aspx");
            }
            else
            {
                reader.Close();
                messageLabel.Text = "Connexion refusée : identifiant ou mot de passe incorrect";
            }
        }
    }
}

/*
 * Shows a leave request form, either blank for a new request or filled from an existing one named
 * by the "id" query value. On first load, an existing request is fetched as XML through
 * API.getAction and parseAction copies it into the calendars, hour lists and comment box. Who may
 * edit and delete depends on the session role and the request's current result. The validate
 * button either sends a new request as XML or updates the existing one through
 * Procedures.updateConge. Both buttons then redirect to ListeMesConges.aspx. The result value
 * travels between requests in a hidden field, because page fields are rebuilt on every request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Xml;
using System.Xml.Linq;

namespace ShowListe
{
    public partial class DemandeConges : System.Web.UI.Page
    {
        /// <summary>
        /// Never changes from empty here, so a new request always carries an empty codeAction
        /// element.
        /// </summary>
        private string codeAction = "";
        private string login;
        /// <summary>
        /// Current result of the request. parseAction sets it on first load, and Page_Load restores
        /// it from resultatField on postbacks.
        /// </summary>
        string resultat = null;
        private bool estValideur;
        /// <summary>
        /// Stays null when the query string has no id, which makes validerBouton_Click create a new
        /// request instead of updating one.
        /// </summary>
        string id;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect ends the response, so the session code below is read only when a
            // role is present.
            if(Session["role"] == null) Response.Redirect("Connection.aspx");
            login = Session["tircode"].ToString();
            //Valident les congés ceux qui changent aussi le statut d'une fiche (CDP, ADV)
            estValideur = Session["role"].Equals("CDP") || Session["role"].Equals("ADV");

            // Read on every request, postbacks included, because the click handlers need id to
            // target the existing request.
            if (Request.QueryString["id"] != null)
            {
                id = Request.QueryString["id"];
            }

            if (!IsPostBack)
            {
                if (id != null)
                {
                    string retour = API.getAction(id);
                    parseAction(retour);
                }
            }
            else
            {
                // Without this, resultat would be null on postback, and a validator who leaves the
                // status list unselected would save a null result.
                resultat = resultatField.Value;
            }
        }

        /// <summary>
        /// Reads the fields from the children of the first child of the root element, matched by
        /// element name. Unknown elements are ignored. A missing element leaves its default: today
        /// for both dates, null for the others.
        /// </summary>
        void parseAction(string xml)
        {
            string demandeur = null;
            DateTime dateDebut = DateTime.Today;
            DateTime dateFin = DateTime.Today;
            string heureDebut = null;
            string heureFin = null;
            resultat = null;
            string commentaire = null;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlNode node in doc.DocumentElement.FirstChild.ChildNodes)
            {
                switch (node.Name)
                {
                    case "demandeur":
                        demandeur = node.InnerText;
                        break;
                    case "dateDebut":
                        // Every "T" in the text becomes a space before DateTime.Parse, which uses
                        // the server culture.
                        dateDebut = DateTime.Parse(node.InnerText.Replace("T", " "));
                        break;
                    case "dateFin":
                        dateFin = DateTime.Parse(node.InnerText.Replace("T", " "));
                        break;
                    case "heureDebut":
                        heureDebut = node.InnerText;
                        break;
                    case "heureFin":
                        heureFin = node.InnerText;
                        break;
                    case "resultat":
                        resultat = node.InnerText;
                        // Also stored in the hidden field so the value survives the next postback.
                        resultatField.Value = resultat;
                        break;
                    case "commentaire":
                        commentaire = node.InnerText;
                        break;
                    default:
                        break;
                }
            }


            titleLabel.Text = "Demande de congés pour " + demandeur;

            dateDebutCalendar.SelectedDate = dateDebut;
            dateDebutCalendar.VisibleDate = dateDebut;
            dateFinCalendar.SelectedDate = dateFin;
            dateFinCalendar.VisibleDate = dateFin;

            // The received value must match one of the items already in each list.
            heureDebutListBox.SelectedValue = heureDebut;
            heureFinListBox.SelectedValue = heureFin;
            commentaireTextBox.Text = commentaire;
            // Validators always get the delete button and the status list, preselected with the
            // current result.
            if (estValideur)
            {
                supprimerBouton.Visible = true;
                statutLabel.Visible = true;
                statutListBox.Visible = true;
                myListBox.SelectedValue = resultat;
            }
            // A request with an empty result can be deleted by anyone. Once a result is set,
            // non-validators get a read-only form with no validate button.
            if (resultat.Equals(""))
            {
                supprimerBouton.Visible = true;
            }
            else if (!estValideur)
            {
                heureDebutListBox.Enabled = false;
                heureFinListBox.Enabled = false;
                commentaireTextBox.Enabled = false;
                dateDebutCalendar.Enabled = false;
                dateFinCalendar.Enabled = false;
                validerBouton.Visible = false;
            }
        }

        /// <summary>
        /// Deletes the request named by id, then returns to the list.
        /// </summary>
        protected void supprimerBouton_Click(object sender, EventArgs e)
        {
            Literal1.Text = API.supprimerDemandeConge(id);
            Response.Redirect("~/ListeMesConges.aspx");
        }

        protected void validerBouton_Click(object sender, EventArgs e)
        {
            if (id == null)
            {
                string xml = createXmlAction();
                Literal1.Text = API.sendDemandeConges(xml);
            }
            else
            {
                // A non-validator's edit always resets the result to "1-demande", the same value
                // createXmlAction gives a new request.
                if (!estValideur)
                    updateAction("1-demande");
                else
                {
                    // A validator saves the status chosen in the list, or keeps the previous
                    // result carried by the hidden field.
                    if (myListBox.SelectedItem != null)
                    {
                        updateAction(myListBox.SelectedItem.Value);
                    }
                    else
                    {
                        updateAction(resultat);
                    }
                }
            }
            Response.Redirect("~/ListeMesConges.aspx");
        }

        /// <summary>
        /// Saves the current form values with the given result, which shadows the resultat field.
        /// </summary>
        void updateAction(string resultat)
        {
            Procedures.updateConge(id, dateDebutCalendar.SelectedDate, dateFinCalendar.SelectedDate, heureDebutListBox.SelectedValue, heureFinListBox.SelectedValue, resultat, commentaireTextBox.Text, "F");
        }

        /// <summary>
        /// Builds an input/action XML document in which the session login fills codeTiers,
        /// donneurOrdre and intervenant. Both dates are written as dd/MM/yyyy, and the result
        /// starts at "1-demande".
        /// </summary>
        string createXmlAction()
        {
            XDocument myDocument = new XDocument(
                    new XElement("input",
                        new XElement("action",
                        new XElement("tiersType", "U"),
                        new XElement("codeTiers", login),

                        new XElement("codeAction", codeAction),
                        new XElement("statut", "F"),
                        new XElement("type", "CG"),

                        new XElement("donneurOrdre", login),
                        new XElement("intervenant", login),
                        new XElement("objet", "demande de Congés"),

                        new XElement("dateDebut", string.Format("{0:dd/MM/yyyy}", dateDebutCalendar.SelectedDate)),
                        new XElement("heureDebut", heureDebutListBox.SelectedValue),

                        new XElement("dateFin", string.Format("{0:dd/MM/yyyy}", dateFinCalendar.SelectedDate)),
                        new XElement("heureFin", heureFinListBox.SelectedValue),

                        new XElement("resultat", "1-demande"),
                        new XElement("agenda", "O"),
                        new XElement("commentaire", commentaireTextBox.Text)
                        )
                    )
                );

            return myDocument.ToString();
        }
    }
}

/*
 * Shows one order or proof (BAT) record and moves it through a role-based status workflow.
 * Page_Load takes the record key from the query string, and rechercher loads it through stored
 * procedures into a name/value table and a grid of lines. rechercher also sets the shared fields
 * num, bat, numCommande, id and statut, and shows the next-step button that fits the status and
 * the session role. PDFs found in the DossierBAT folder are then displayed. A postback whose event
 * target is "nextButton" runs nextStatut, which changes the status, sends mail, stamps dates and
 * reloads the record. Click handlers depend on the fields that Page_Load filled first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using System.Xml;
using ShowListe;
using System.IO;
using System.Web.UI.HtmlControls;

namespace ShowListe
{
    public partial class Fiche : System.Web.UI.Page
    {
        /// <summary>
        /// These strings are compared for exact equality with the Statut column and written back
        /// through Procedures.changeStatut. The numeric prefix gives the workflow order.
        /// </summary>
        private const string EN_SAISIE = "00 - En saisie";
        private const string ENREGISTREE = "10 - Enregistrée";
        private const string EN_PRODUCTION = "20 - En production";
        private const string PRETE = "30 - Prête";
        private const string BAT_TRANSMIS = "40 - BAT Transmis";
        private const string VALIDEE_ANNONCEUR = "50 - Validée annonceur";
        private const string COMMENTEE = "60 - Commentée";
        private const string TERMINEE = "70 - Terminée";
        private const string ANNULEE = "99 - Annulée";

        /// <summary>
        /// Starts as the numCommande query value, then rechercher overwrites it with the Commande
        /// column.
        /// </summary>
        string num = null;
        string numOrdre = null;
        string guid = null;
        /// <summary>
        /// Base file name of the proof PDF, taken from the BAT column.
        /// </summary>
        string bat = null;
        string id = null;
        /// <summary>
        /// Taken from the PieceOrigine column, or from num when absent. It prefixes attached files
        /// named numCommande_i.pdf.
        /// </summary>
        string numCommande = null;
        string statut;

        /// <summary>
        /// Read-only access to the status loaded by rechercher.
        /// </summary>
        public string Statut { get { return statut; } }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect ends the response here when no role is in the session.
            if(Session["role"] == null) Response.Redirect("NotConnected.html");

            // numCommande takes precedence; guid is used only when numCommande is absent.
            if (Request.QueryString["numCommande"] != null)
                num = Request.QueryString["numCommande"];
            else if (Request.QueryString["guid"] != null)
                guid = Request.QueryString["guid"];


            // Runs on every request, postbacks included, because page events fire after Page_Load
            // and the handlers need the fields filled and the dynamic table rebuilt.
            if (num != null || guid != null)
            {
                rechercher();
            }

            // The DossierBAT setting is joined directly to the file name, so it must end with a
            // path separator.
            if (System.IO.File.Exists(ConfigurationManager.AppSettings["DossierBAT"] + num + ".pdf"))
            {

                // The fragment after # asks the PDF viewer for 33% zoom and a fitted view.
                fabFrame.Attributes.Add("src", "BAT\\" + num + ".pdf#zoom=33&view=fit");
                fabFrame.Visible = true;
                ouvrirFicheFab.Visible = true;
            }


            if (System.IO.File.Exists(ConfigurationManager.AppSettings["DossierBAT"] + bat + ".pdf"))
            {

                pdfFrame.Attributes.Add("src", "BAT\\" + bat + ".pdf#zoom=33&view=fit");
                pdfFrame.Visible = true;
                ouvrirPDF.Visible = true;
            }

            // With no PieceOrigine column, attachments are looked up under the order number.
            if (numCommande == null)
                numCommande = num;
            
            // Shows attachments numbered from 0 up to the first missing index. For example, with
            // _0 and _2 present but _1 missing, only _0 is shown.
            int i = 0;
            while (System.IO.File.Exists(ConfigurationManager.AppSettings["DossierBAT"] + numCommande + "_" + i + ".pdf"))
            {
                showDoc(i);
                i++;
            }


            //Seul le role a qui l'etape est affichee (rechercher) peut la faire
            if (Request[postEventSourceID] != null && Request[postEventSourceID].Equals("nextButton") && nextStatutCell.Visible)
            {
                // Takes the status posted in the hidden field, overriding the one rechercher just
                // read.
                statut = statutField.Value;

                // A graphic designer can only pass a record in production on to the next step once
                // its proof PDF exists in the folder.
                if (statut == EN_PRODUCTION && nextStatutBouton.Text == "Envoyer au chef de projet" && Session["role"].Equals("Graphiste"))
                {
                    if (System.IO.File.Exists(ConfigurationManager.AppSettings["DossierBAT"] + bat + ".pdf"))
                    {
                        nextStatut();
                    }
                    else
                    {
                        MsgBox("BAT INTROUVABLE DANS LE DOSSIER", this.Page, this);
                    }
                }
                else if (statut == ENREGISTREE && chooseGraphistListBox.SelectedItem == null)
                {
                    MsgBox("Aucun graphiste sélectionné", this.Page, this);
                }
                else
                {
                    if (statut != null)
                        nextStatut();
                }
            }
        }

        /// <summary>
        /// Rebuilds the record display from the order stored procedure. Each column becomes a table
        /// row, except "numero Ordre", which becomes a header, and "Note", which goes into a text
        /// box. Known columns also fill the page fields. When num is set, the proof lines are
        /// loaded into maGrille. The title is set, and the status switch then shows the controls
        /// for the session role.
        /// </summary>
        void rechercher()
        {
            String parution = "";
            String annonceur = "";
            myTab.Controls.Clear();

            SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            conn.Open();

            SqlCommand command = new SqlCommand("EX_zs_IXMEREL_DEMAT_COMMANDE_get ", conn);
            command.CommandType = CommandType.StoredProcedure;

            if (num != null)
                command.Parameters.AddWithValue("numCommande", num);
            else if (guid != null)
                command.Parameters.AddWithValue("guid", guid);

            // An unknown key ends at NotFound.html. Redirect ends the response, and the reader and
            // connection are closed first.
            SqlDataReader reader = command.ExecuteReader();
            if (!(reader.HasRows))
            {
                reader.Close();
                conn.Close();
                Response.Redirect("~/NotFound.html");
                return;
            }
            else
            {
                // Every row and column is rendered, and later rows overwrite fields set by earlier
                // ones.
                while (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.GetName(i).Equals("numero Ordre"))
                        {
                            numOrdre = reader.GetValue(i).ToString();
                            TableRow orderRow = new TableRow();
                            TableCell orderCell = new TableCell();
                            orderCell.Text = "Ordre " + HttpUtility.HtmlEncode(reader.GetValue(i).ToString());
                            orderCell.ColumnSpan = 2;
                            orderCell.CssClass = "cellHeaderFiche";
                            orderCell.Font.Bold = true;
                            orderCell.HorizontalAlign = HorizontalAlign.Center;
                            orderRow.Cells.Add(orderCell);
                            myTab.Rows.Add(orderRow);
                        }
                        else if (reader.GetName(i).Equals("Note"))
                        {
                            noteTextBox.Text = reader.GetValue(i).ToString();
                        }
                        else
                        {
                            // The status column is remembered and also falls through to be shown
                            // as an ordinary row.
                            if (reader.GetName(i).Equals("Statut"))
                            {
                                statut = reader.GetValue(i).ToString();
                                statutField.Value = statut;
                                // The button posts back with event target "nextButton", which
                                // Page_Load checks to run the next step.
                                nextStatutBouton.Attributes.Add("onclick", "javascript:__doPostBack('nextButton' ,'" + statut + "')");
                            }

                            if (reader.GetName(i).Equals("PieceOrigine"))
                            {
                                numCommande = reader.GetValue(i).ToString();
                            }
                            else if (reader.GetName(i).Equals("ID"))
                            {
                                id = reader.GetValue(i).ToString();
                            }
                            else if (reader.GetName(i).Equals("Commande"))
                            {
                                num = reader.GetValue(i).ToString();
                            }
                            else if (reader.GetName(i).Equals("Parution"))
                            {
                                parution = reader.GetValue(i).ToString();
                            }
                            else if (reader.GetName(i).Equals("Annonceur"))
                            {
                                annonceur = reader.GetValue(i).ToString();
                            }
                            else if (reader.GetName(i).Equals("BAT"))
                            {
                                bat = reader.GetValue(i).ToString();
                            }



                            // The value is HTML-encoded, but the column name is written as is.
                            TableRow myRow = new TableRow();
                            TableCell title = new TableCell();
                            title.Text = reader.GetName(i) + ": ";
                            // num here is the query value, or the Commande column if that came
                            // earlier in the row. A value starting with 'F' renames the "numero
                            // Commande" label.
                            if (num != null && num[0] == 'F' && reader.GetName(i).Equals("numero Commande"))
                            {
                                title.Text = "fiche de Fabrication: ";
                            }
                            title.CssClass = "cellFicheName";
                            title.Font.Bold = true;
                            title.HorizontalAlign = HorizontalAlign.Right;

                            myRow.Cells.Add(title);

                            TableCell value = new TableCell();
                            value.Text = HttpUtility.HtmlEncode(reader.GetValue(i).ToString());
                            value.CssClass = "cellFicheValue";

                            myRow.Cells.Add(value);
                            myTab.Rows.Add(myRow);
                        }
                    }
                }
                reader.Close();


                // Lines are looked up only by num. Having none also leads to NotFound.html.
                command = new SqlCommand("EX_zs_IXMEREL_DEMAT_BAT_getlignes ", conn);
                command.CommandType = CommandType.StoredProcedure;

                if (num != null)
                {
                    command.Parameters.AddWithValue("numBat", num);

                    reader = command.ExecuteReader();

                    if (!(reader.HasRows))
                    {
                        reader.Close();
                        conn.Close();
                        Response.Redirect("~/NotFound.html");
                        return;
                    }
                    else
                    {
                        // The grid binds straight from the open reader, so DataBind must run
                        // before Close.
                        maGrille.DataSource = reader;
                        maGrille.DataBind();
                        reader.Close();
                    }
                }

                conn.Close();

                // An 'F' prefix titles the page as a proof ("BAT"); any other number titles it as
                // an order ("Commande").
                if (num != null && num[0] != 'F')
                {
                    titreLabel.Text = "Commande " + HttpUtility.HtmlEncode(num) + ", Ordre " + HttpUtility.HtmlEncode(numOrdre) + "<br/>Affaire " + HttpUtility.HtmlEncode(parution) + "<br/>Client " + HttpUtility.HtmlEncode(annonceur) + "<br/><br/>";
                }
                else
                {
                    titreLabel.Text = "BAT " + HttpUtility.HtmlEncode(num) + ", Ordre " + HttpUtility.HtmlEncode(numOrdre) + "<br/>Affaire " + HttpUtility.HtmlEncode(parution) + "<br/>Client " + HttpUtility.HtmlEncode(annonceur) + "<br/><br/>";
                }


                // CDP and ADV can set any status by hand. The list height equals its item count so
                // it needs no scrolling.
                if (Session["role"].Equals("CDP") || Session["role"].Equals("ADV"))
                {
                    statutCell.Visible = true;
                    statutCellAbove.Visible = true;
                    operationsDiv.Visible = true;
                    myListBox.Rows = myListBox.Items.Count;
                }

                // Shows at most one next-step button, labelled for the role allowed to act in the
                // current status. Proof sent, finished and cancelled records offer no step.
                switch (statut)
                {
                    case EN_SAISIE:
                        if (Session["role"].Equals("COM"))
                        {
                            fileUploadDiv.Visible = true;
                        }
                        if (Session["role"].Equals("ADV"))
                        {
                            fileUploadDiv.Visible = true;
                            operationsDiv.Visible = true;
                            nextStatutCell.Visible = true;
                            nextStatutCellAbove.Visible = true;

                            nextStatutBouton.Text = "Envoyer au chef de projet";
                        }
                        break;
                    case ENREGISTREE:
                        if (Session["role"].Equals("CDP") || Session["role"].Equals("ADV"))
                        {
                            operationsDiv.Visible = true;
                            nextStatutCell.Visible = true;
                            nextStatutCellAbove.Visible = true;

                            nextStatutBouton.Text = "Envoyer à la prod";
                            // The designer list is loaded only in this case, where nextStatut
                            // needs a choice.
                            showGraphistes();
                        }
                        break;
                    case EN_PRODUCTION:
                        if (Session["role"].Equals("Graphiste"))
                        {
                            nextStatutCell.Visible = true;
                            nextStatutCellAbove.Visible = true;
                            batCell.Visible = true;
                            batCellAbove.Visible = true;

                            apercuBATBouton.Visible = true;

                            operationsDiv.Visible = true;
                            nextStatutBouton.Text = "Envoyer au chef de projet";
                        }
                        break;
                    case PRETE:
                        if (Session["role"].Equals("CDP"))
                        {
                            nextStatutCell.Visible = true;
                            nextStatutCellAbove.Visible = true;
                            operationsDiv.Visible = true;
                            nextStatutBouton.Text = "Envoyer à l'annonceur";
                        }
                        break;
                    case BAT_TRANSMIS:

                        break;
                    case VALIDEE_ANNONCEUR:
                        if (Session["role"].Equals("CDP"))
                        {
                            nextStatutCell.Visible = true;
                            nextStatutCellAbove.Visible = true;
                            operationsDiv.Visible = true;
                            nextStatutBouton.Text = "Terminer la commande";
                        }
                        break;
                    case COMMENTEE:
                        if (Session["role"].Equals("CDP"))
                        {
                            nextStatutCell.Visible = true;
                            nextStatutCellAbove.Visible = true;
                            nextStatutBouton.Text = "Réenvoyer à la prod";
                            operationsDiv.Visible = true;
                        }
                        break;
                    case TERMINEE:

                        break;
                    case ANNULEE:

                        break;
                }
            }
        }

        /// <summary>
        /// Fills the designer list from the API's XML. Each /output/utilisateur node gives an item
        /// whose value is its Code child and whose text is its Utilisateur child. Both children
        /// must exist.
        /// </summary>
        void showGraphistes()
        {
            chooseGraphistDiv.Visible = true;
            chooseGraphistLabel.Visible = true;
            operationsDiv.Visible = true;

            string result = API.getGraphistes();
            XmlDocument result_xml = new XmlDocument();
            string path = "/output/utilisateur";
            result_xml.LoadXml(result);
            XmlNodeList documents = result_xml.SelectNodes(path);

            foreach (XmlNode node in documents)
            {

                ListItem item = new ListItem();
                item.Value = node.SelectSingleNode("Code").InnerText;
                item.Text = node.SelectSingleNode("Utilisateur").InnerText;

                chooseGraphistListBox.Items.Add(item);
            }

            chooseGraphistListBox.Rows = chooseGraphistListBox.Items.Count;
        }

        /// <summary>
        /// Registers an alert script. Line breaks become \n and apostrophes are removed so the
        /// JavaScript string stays closed. The script text is also the key, so identical messages
        /// are registered once per page.
        /// </summary>
        public void MsgBox(string ex, System.Web.UI.Page pg, Object obj)
        {
            string s = "<SCRIPT language='javascript'>alert('" + ex.Replace("\r\n", "\\n").Replace("'", "") + "'); </SCRIPT>";
            System.Type type = obj.GetType();
            ClientScriptManager cs = pg.ClientScript;
            cs.RegisterClientScriptBlock(type, s, s);
        }

        /// <summary>
        /// Hides the step controls, applies the transition for statut, then reloads the record so
        /// the controls of the new status appear. The transitions are: entry to registered (then
        /// back to the list), registered to production with the chosen designer, production to
        /// ready, ready to proof sent, client-validated to finished, and commented back to
        /// production. Any exception is shown as an alert.
        /// </summary>
        protected void nextStatut()
        {
            try
            {
                batCell.Visible = false;
                batCellAbove.Visible = false;
                operationsDiv.Visible = false;
                nextStatutCell.Visible = false;
                nextStatutCellAbove.Visible = false;

                switch (statut)
                {
                    case EN_SAISIE:
                        Procedures.changeStatut(num, ENREGISTREE);
                        swapiAPI.transfo_ensaisie_bats(id);
                        API.sendMail("DMT10", num);

                        // Returns to the list filtered on the former status, so the reload below
                        // is not reached in this case.
                        Response.Redirect("Liste.aspx?statut=" + EN_SAISIE);

                        break;
                    case ENREGISTREE:
                        Procedures.changeStatut(num, EN_PRODUCTION);
                        API.changeGraphiste(num, chooseGraphistListBox.SelectedItem.Value);
                        chooseGraphistDiv.Visible = false;
                        chooseGraphistLabel.Visible = false;

                        API.sendMail("DMT20", num);
                        break;
                    case EN_PRODUCTION:
                        // Stamps the designer validation date before the status moves to ready.
                        API.updateDateSpecifique("apiRubriqueDateValideGraphiste", DateTime.Now, num);

                        Procedures.changeStatut(num, PRETE);
                        API.sendMail("DMT30", num);
                        break;
                    case PRETE:
                        Procedures.changeStatut(num, BAT_TRANSMIS);
                        API.sendMail("DMT40", num);
                        API.updateDateSpecifique("apiRubriqueDateEnvoyeClient", DateTime.Now, num);
                        break;
                    case BAT_TRANSMIS:

                        break;
                    case VALIDEE_ANNONCEUR:
                        Procedures.changeStatut(num, TERMINEE);
                        API.updateDateSpecifique("apiRubriqueDateValideCDP", DateTime.Now, num);
                        break;
                    case COMMENTEE:
                        Procedures.changeStatut(num, EN_PRODUCTION);
                        break;
                    case TERMINEE:
                        break;
                    case ANNULEE:
                        break;
                }


                rechercher();
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "AlertBox", "alert('Le document a été envoyé avec succés');", true);
            }
            catch (Exception ex)
            {
                MsgBox(ex.ToString(), this.Page, this);
            }
        }

        /// <summary>
        /// Sets the record to the status text chosen in the list, then reloads it. Nothing happens
        /// without a selection.
        /// </summary>
        protected void changeStatutBouton_Click(object sender, EventArgs e)
        {
            if (myListBox.SelectedItem == null)
            {
                MsgBox("Aucun statut sélectionné", this.Page, this);
                return;
            }
            Procedures.changeStatut(num, myListBox.SelectedItem.Text);
            rechercher();
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "AlertBox", "alert('Le document a été envoyé avec succés');", true);
        }

        /// <summary>
        /// Saves the uploaded proof as bat.pdf, replacing any earlier file, and shows it in the
        /// frame if the file now exists.
        /// </summary>
        protected void apercuBATBouton_Click(object sender, EventArgs e)
        {
            if (uploadBAT.HasFile)
            {
                uploadBAT.SaveAs(ConfigurationManager.AppSettings["DossierBAT"] + bat + ".pdf");

                if (System.IO.File.Exists(ConfigurationManager.AppSettings["DossierBAT"] + bat + ".pdf"))
                {
                    pdfFrame.Attributes.Add("src", "BAT\\" + bat + ".pdf#zoom=33");
                    pdfFrame.Visible = true;
                    ouvrirPDF.Visible = true;
                }
                else
                {
                    MsgBox("BAT INTROUVABLE DANS LE DOSSIER", this.Page, this);
                    pdfFrame.Visible = false;
                    ouvrirPDF.Visible = false;
                }
            }
            else
            {
                MsgBox("Impossible d'uploader le fichier", this.Page, this);
            }
        }

        protected void ouvrirPDF_Click(object sender, EventArgs e)
        {
            // Opens the proof through the same relative BAT/ path the frames use.
            Response.Write("<script>window.open('BAT/" + bat + ".pdf','_blank');</script>");
        }

        protected void ouvrirFicheFab_Click(object sender, EventArgs e)
        {
            Response.Write("<script>window.open('BAT/" + num + ".pdf','_blank');</script>");
        }

        /// <summary>
        /// Stores an uploaded attachment under the first free index. For example, with _0 and _1
        /// present, the file is saved as _2. Page_Load has already shown the existing files, so
        /// only the new one is added here.
        /// </summary>
        protected void fileUploadButton_Click(object sender, EventArgs e)
        {
            if (fileUpload.HasFile)
            {
                int i = 0;
                while (System.IO.File.Exists(ConfigurationManager.AppSettings["DossierBAT"] + numCommande + "_" + i + ".pdf"))
                {
                    i++;
                }

                fileUpload.SaveAs(ConfigurationManager.AppSettings["DossierBAT"] + numCommande + "_" + i + ".pdf");

                if (System.IO.File.Exists(ConfigurationManager.AppSettings["DossierBAT"] + numCommande + "_" + i + ".pdf"))
                {
                    showDoc(i);
                    i++;
                }
                else
                {
                    MsgBox("Impossible d'uploader le fichier", this.Page, this);
                }
            }
            else
            {
                MsgBox("Aucun fichier sélectionné", this.Page, this);
            }
        }

        /// <summary>
        /// Adds a "Voir" button that opens numCommande_i.pdf in a new window, plus a small preview
        /// frame of it. These controls are created again on each request.
        /// </summary>
        void showDoc(int i)
        {
            Button button = new Button();
            button.Attributes["width"] = "175";
            button.Text = "Voir";
            button.CssClass = "realButton";
            button.Attributes["onclick"] = "window.open('BAT/" + numCommande + "_" + i + ".pdf','_blank');";

            HtmlIframe frame = new HtmlIframe();
            frame.Attributes["height"] = "200";
            frame.Attributes["width"] = "207";
            frame.Src = "BAT\\" + numCommande + "_" + i + ".pdf#zoom=33";

            commandefilesDiv.Controls.Add(button);
            commandefilesDiv.Controls.Add(new LiteralControl("<br/>"));
            commandefilesDiv.Controls.Add(frame);
            commandefilesDiv.Controls.Add(new LiteralControl("<br/><br/>"));
        }
    }
}

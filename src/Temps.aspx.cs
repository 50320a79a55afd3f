/*
 * Time-entry page that lists actions fetched from a web API as XML and posts new ones back as XML.
 * On the first visit it sets the date filter to one month ago, fills the grid through updateList,
 * fills the operation-type drop-down through updateTypeOpe and resets the entry fields with
 * initLine; postbacks from the update panel or the filter boxes rebuild the grid. Validating
 * builds an input document in sendAction, and only an exact "<ok></ok>" reply clears the form and
 * reloads the list. Two static page methods return code completions straight from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Data;
using System.Configuration;
using System.Collections.Specialized;
using System.Globalization;
using System.Data.SqlClient;
using System.Web.Services;

namespace ShowListe
{
    public partial class Temps : System.Web.UI.Page
    {
        /// <summary>
        /// Round-tripped through Session["isFiltering"] as the strings "True" or "False", because
        /// page fields are rebuilt on every request.
        /// </summary>
        bool isFiltering = false;
        /// <summary>
        /// Replaced by each updateList run and bound to the grid; it does not survive between
        /// requests.
        /// </summary>
        DataTable dt = new DataTable();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Redirect ends the response, so a session without a role never reaches showAddAction,
            // whose Equals call needs a role value.
            if (Session["role"] == null) Response.Redirect("NotConnected.html");
            // Runs on every request, postbacks included, so the add-action block is shown for the
            // Graphiste and CDP roles each time.
            showAddAction();
            if (!IsPostBack)
            {
                // The default start date is one month before today in the server's short date
                // format, and it is sent to the API as parameter #1.
                dateFiltre.Text = DateTime.Today.AddMonths(-1).ToShortDateString();
                Session["wasFiltering"] = "False";
                updateList();
                updateTypeOpe();
                initLine();
                Session["isFiltering"] = isFiltering ? "True" : "False";
            }
            //sinon on rafraichit la liste avec le filtre
            else
            {
                // The flag saved by the previous request becomes wasFiltering before isFiltering
                // is read back below.
                Session["wasFiltering"] = Session["isFiltering"];
                //Dans le Asp que a cause d'un postback sur onchange de filtreBox ou bien d'un mouse over
                if (Request[postEventSourceID] == "UpdatePanelID")
                {
                    // Reached when the posted __EVENTTARGET field, named by postEventSourceID,
                    // equals "UpdatePanelID".
                    updateList();
                }
                //recupere les informations sur isFiltering
                try
                {
                    // The session entry holds a string, so Equals compares text; a missing entry
                    // makes the call throw, and the catch treats that as not filtering.
                    isFiltering = (Session["isFiltering"].Equals("True"));
                }
                catch (Exception err)
                {
                    isFiltering = false;
                }
            }
        }

        protected void showAddAction()
        {
            // The role is compared with Equals, so it must be set; the redirect in Page_Load
            // ensures that before this runs.
            if (Session["role"].Equals("Graphiste") || Session["role"].Equals("CDP"))
                addActionDIV.Visible = true;
        }

        /// <summary>
        /// Raffraichi la liste avec ou sans filtrage
        /// </summary>
        public void updateList()
        {
            // A failure in the API call, the XML parsing or a missing element lands in the catch,
            // which only clears the grid's data source without calling DataBind and leaves the row
            // count label as it was.
            try
            {
                //Interroge le web service des actions
                string url = ConfigurationManager.AppSettings["apiGetActionsUrl"];
                string dateFiltreStr = dateFiltre.Text;
                // ParseQueryString on an empty string gives an empty collection whose ToString
                // URL-encodes keys and values, so the key "#1" is sent as "%231".
                NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(string.Empty);   
                parameters["database"] = ConfigurationManager.AppSettings["apiGetActionDatabase"];
                parameters["rubriques"] = ConfigurationManager.AppSettings["apiGetActionRubriques"];
                parameters["filtre"] = ConfigurationManager.AppSettings["apiGetActionFiltres"];
                // Parameters #1 to #3 carry the start date and the two code filters alongside the
                // configured filter setting.
                parameters["#1"] = dateFiltreStr;
                
                //filtres
                if (codeAffaireFiltre.Text.Length >= 3)
                    parameters["#2"] = "%" + codeAffaireFiltre.Text + "%";
                else
                    parameters["#2"] = "%%";
                // As with the affaire code, a client code under three characters is sent as "%%"
                // and does not narrow the list, while "GA08" becomes "%GA08%".
                if (codeClientFiltre.Text.Length >= 3)
                    parameters["#3"] = "%" + codeClientFiltre.Text + "%";
                else
                    parameters["#3"] = "%%";
            
                // The reply is parsed as XML below, so a reply that is not well-formed XML ends in
                // the catch.
                string output = API.call(url, parameters.ToString());                

                // A fresh table replaces the previous one, so rows from an earlier load are not
                // kept.
                dt = new DataTable("Actions");
                //On ajoute les colonnes du dt
                dt.Columns.Add("idAction", typeof(string));
                // All nine columns are strings; Date and the hours are stored already formatted
                // for display.
                dt.Columns.Add("CodeAction", typeof(string));
                dt.Columns.Add("CodeClient", typeof(string));
                dt.Columns.Add("Societe", typeof(string));
                dt.Columns.Add("Intervenant", typeof(string));
                dt.Columns.Add("CodeAffaire", typeof(string));
                dt.Columns.Add("Date", typeof(string));
                dt.Columns.Add("HeureDebut", typeof(string));
                dt.Columns.Add("HeureFin", typeof(string));

                /* exemple : 
                 * <output>
                 *  <action>
                 *      <idAction>297915</idAction>
                 *      <CodeAction>tutut11</CodeAction>
                 *      <CodeClient>GA0808</CodeClient>
                 *      <Societe>...</Societe>
                 *      <Intervenant>...</Intervenant>
                 *      <CodeAffaire>A080800</CodeAffaire>
                 *      <Date>2014-03-22T00:00:00Z</Date>
                 *      <HeureDebut>1645</HeureDebut>
                 *      <HeureFin>1705</HeureFin>              
                 *  </action> 
                 * </output>
                 */
                XmlDocument xml = new XmlDocument();
                // With no resolver, the parser does not fetch external resources referenced by the
                // reply.
                xml.XmlResolver = null;

                xml.LoadXml(output);
                // Only action elements directly under an output root are read; a reply with
                // another root gives zero rows.
                XmlNodeList nodelist = xml.SelectNodes("/output/action");
                //On traite la liste.
                foreach (XmlNode node in nodelist)
                {
                    // Each action element becomes one row; a missing child makes node[...] null,
                    // which throws and abandons the whole load.
                    DataRow row = dt.NewRow();

                    row["idAction"] = node["idAction"].InnerText;
                    // Only the first ten characters are parsed as yyyy-MM-dd and rewritten as
                    // dd/MM/yyyy, dropping the time part; a value shorter than ten characters
                    // makes Substring throw.
                    row["Date"] = DateTime.ParseExact(node["Date"].InnerText.Substring(0,10),
                                "yyyy-MM-dd", CultureInfo.InvariantCulture)
                        .ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    row["Intervenant"] = node["Intervenant"].InnerText;
                    row["CodeAffaire"] = node["CodeAffaire"].InnerText;
                    row["CodeAction"] = node["CodeAction"].InnerText;
                    row["CodeClient"] = node["CodeClient"].InnerText;
                    row["Societe"] = node["Societe"].InnerText;

                    //Heures escomptées comme étant en hhmm, "0800"
                    string heureDebut = node["HeureDebut"].InnerText;
                    // Hours arrive as hhmm text: "830" is padded to "0830", and the next line
                    // shows it as "08:30".
                    if (heureDebut.Length == 3) heureDebut = "0" + heureDebut;
                    // Values of any other length, such as "5" or "12345", leave the cell as DBNull
                    // instead of failing.
                    if (heureDebut.Length == 4) row["HeureDebut"] = heureDebut.Substring(0, 2) + ":" + heureDebut.Substring(2, 2);

                    string heureFin = node["HeureFin"].InnerText;
                    if (heureFin.Length == 3) heureFin = "0" + heureFin;
                    if (heureFin.Length == 4) row["HeureFin"] = heureFin.Substring(0, 2) + ":" + heureFin.Substring(2, 2);

                    //insertion de la ligne
                    dt.Rows.Add(row);
                }
                myDataGrid.DataSource = dt;
                // The label shows the row total, for example "12 lignes".
                nbLignesLabel.Text = dt.Rows.Count.ToString() + " lignes";
                myDataGrid.DataBind();                
            }
            catch(Exception e)
            {
                myDataGrid.DataSource = null;                
            }              
        }
        private void updateTypeOpe()
        {
            string url = "http://erp-api.example/api/automate/getEnum";
            NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(string.Empty);
            parameters["database"] = ConfigurationManager.AppSettings["apiGetActionDatabase"];
            parameters["enum"] = ConfigurationManager.AppSettings["apiGetActionEnum"];

            // A null or empty reply hides the drop-down; any other reply must be well-formed XML,
            // or LoadXml throws and the exception leaves Page_Load, since nothing here catches it.
            string xml = API.call(url, parameters.ToString());
            if (xml!=null && !xml.Equals(""))
            {
                //On extrait les enum de type operation
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                List<ListItem> dropListe = new List<ListItem>();
                //enums sous forme "<result><item><valeur><![CDATA[val]]></valeur><Libellé><![CDATA[lib]]></Libellé></item></result>"

                XmlNodeList items = doc.SelectNodes("/result/item");
                // Each item's value is its zero-based position, not the valeur element, so the
                // first label gets "0" and the second "1".
                int iteratorValeurItem = 0;
                foreach (XmlNode item in items)
                {
                    // The child element name must match "Libellé" exactly, accent included, or the
                    // indexer returns null and this line throws.
                    dropListe.Add(new ListItem(item["Libellé"].InnerText, iteratorValeurItem.ToString()));
                    iteratorValeurItem++;
                }
                //on insère la liste dans le dropdown list
                dropTypeOperation.Items.AddRange(dropListe.ToArray());
                dropTypeOperation.Visible = true;
            }
            else
            {
                dropTypeOperation.Visible = false;
            }
        }

        /// <summary>
        /// Resets the entry fields; the date is the first ten characters of the current date-time
        /// in the server culture, which is exactly the date under a dd/MM/yyyy culture.
        /// </summary>
        public void initLine()
        {
            textQuantite.Text = "";
            textTypeTiers.Text = "Client";
            textCodeAffaire.Text = "";
            textCodeTiers.Text = "";
            textDate.Text = DateTime.Now.ToString().Substring(0, 10);
            textHeureDebut.Text = "";
            textHeureFin.Text = "";
        }

        /// <summary>
        /// Builds an input/action document from the entry fields and fixed codes, posts it with the
        /// database and profile settings, and returns the raw reply text for validate to check.
        /// </summary>
        public string sendAction()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement input = (XmlElement)doc.AppendChild(doc.CreateElement("input"));
            XmlElement action = doc.CreateElement("action");
            input.AppendChild(action);
            XmlElement codeAction = doc.CreateElement("codeAction");
            action.AppendChild(codeAction);
            XmlElement type = doc.CreateElement("type");
            type.InnerText = "TPS";
            action.AppendChild(type);
            XmlElement etat = doc.CreateElement("etat");
            etat.InnerText = "T";
            action.AppendChild(etat);
            XmlElement tierstype = doc.CreateElement("tierstype");
            tierstype.InnerText = "C";
            action.AppendChild(tierstype);
            XmlElement codetiers = doc.CreateElement("codetiers");
            codetiers.InnerText = textCodeTiers.Text;
            action.AppendChild(codetiers);
            XmlElement intervenant = doc.CreateElement("intervenant");
            // Session["tircode"] must be set; when it is missing, ToString on null throws, and
            // validate shows the error.
            intervenant.InnerText = Session["tircode"].ToString();
            action.AppendChild(intervenant);
            XmlElement codeaffaire = doc.CreateElement("codeaffaire");
            codeaffaire.InnerText = textCodeAffaire.Text;
            action.AppendChild(codeaffaire);
            XmlElement objet = doc.CreateElement("objet");
            objet.InnerText = "Saisie Temps Passé";
            action.AppendChild(objet);
            XmlElement datedebut = doc.CreateElement("datedebut");
            datedebut.InnerText = textDate.Text;
            action.AppendChild(datedebut);
            XmlElement heuredebut = doc.CreateElement("heuredebut");
            // The colon is stripped, so "08:30" becomes "0830", the hhmm form that updateList
            // reads back.
            heuredebut.InnerText = textHeureDebut.Text.Replace(":", "");
            action.AppendChild(heuredebut);
            XmlElement datefin = doc.CreateElement("datefin");
            // The entry date is used for both start and end, so each action lies within a single
            // day.
            datefin.InnerText = textDate.Text;
            action.AppendChild(datefin);
            XmlElement heurefin = doc.CreateElement("heurefin");
            heurefin.InnerText = textHeureFin.Text.Replace(":", "");
            action.AppendChild(heurefin);
            XmlElement valeur = doc.CreateElement("TIERS_ACTIONS_P_RC");
            valeur.InnerText = textQuantite.Text;
            action.AppendChild(valeur);
            XmlElement operationType = doc.CreateElement("TIERS_ACTIONS_P_AVOIR");
            // SelectedItem is null when the drop-down has no items, and this line then throws;
            // otherwise the label text, not the positional value, is sent.
            operationType.InnerText = dropTypeOperation.SelectedItem.ToString();
            action.AppendChild(operationType);

            string url = "http://erp-api.example/api/action/addActions";
            // The parameters are joined by hand into one string: the database, the serialized
            // document under xml, and the profile.
            string parameters = "database=" + ConfigurationManager.AppSettings["apiGetActionDatabase"] + "&xml=" + doc.OuterXml + "&profile=" + ConfigurationManager.AppSettings["apiAddActionProfil"];

            string output = API.call(url, parameters);

            return output;
        }

        /// <summary>
        /// Each reply is shown in a browser alert before it is checked. Only the exact text
        /// "&lt;ok&gt;&lt;/ok&gt;" counts as success, which resets the form and reloads the grid;
        /// any other reply keeps the entered values and shows an error message.
        /// </summary>
        private void validate()
        {
            try
            {
                errorLabel.Text = "";
                string output = sendAction();
                MsgBox(output, this.Page, this);
                if (!output.Equals("<ok></ok>"))
                {
                    errorLabel.Text = "L'action ne s'est pas correctement enregistrée";
                }
                else
                {
                    initLine();
                    updateList();
                }
            }
            catch (Exception err)
            {
                errorLabel.Text = err.Message + " " + err.Source + " " + err.StackTrace[0].ToString();
            }
        }

        protected void boutonValider_Click(object sender, EventArgs e)
        {
            validate();
        }

        protected void filtreBox_TextChanged(object sender, EventArgs e)
        {
            // Rebuilds the grid from the current filter values when a filter box raises
            // TextChanged.
            updateList();
        }
        /// <summary>
        /// Ajax Auto Complete
        /// </summary>
        /// <param name="term"></param>
        /// <returns></returns>
        [WebMethod]
        public static List<string> GetCompletionListtextCodeTiers(string term)
        {
            // A static page method has no access to page controls or instance fields, so it opens
            // its own connection and returns every TIRCODE that begins with term.
            List<string> completionList = new List<string>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            conn.Open();

            // The pattern is term followed by %, built in SQL, so "AB" matches "AB12" and an empty
            // term returns every code.
            SqlCommand cmd = new SqlCommand("SELECT TIRCODE FROM TIERS WHERE TIRCODE LIKE @param +'%'",conn);
            cmd.Parameters.AddWithValue("@param", term);
            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                completionList.Add(reader["TIRCODE"].ToString());
            }
            reader.Close();
            conn.Close();
            return completionList;
        }
        [WebMethod]
        public static List<string> GetCompletionListtextCodeAffaire(string term)
        {
            // Same lookup as the TIERS completion, but over AFFCODE in AFFAIRES.
            List<string> completionList = new List<string>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            conn.Open();

            SqlCommand cmd = new SqlCommand("SELECT AFFCODE FROM AFFAIRES WHERE AFFCODE LIKE @param +'%'", conn);
            cmd.Parameters.AddWithValue("@param", term);
            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                completionList.Add(reader["AFFCODE"].ToString());
            }
            reader.Close();
            conn.Close();
            return completionList;
        }

        public void MsgBox(String ex, Page pg, Object obj)
        {
            // CRLF becomes the two characters \n and single quotes are removed, so the alert
            // literal stays intact. The script is also the key, so the same message registered
            // twice in one request appears once.
            string s = "<SCRIPT language='javascript'>alert('" + ex.Replace("\r\n", "\\n").Replace("'", "") + "'); </SCRIPT>";
            Type cstype = obj.GetType();
            ClientScriptManager cs = pg.ClientScript;
            cs.RegisterClientScriptBlock(cstype, s, s);
        }
    }
}

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace ShowListe
{
    public partial class Liste : System.Web.UI.Page
    {
        /// <summary>
        /// These fields are rebuilt on every request, so the sort column and direction are carried
        /// between postbacks in Session.
        /// </summary>
        DataTable dt = new DataTable();
        string derniereColonneTri = null;
        bool asc = false;
        private string table;
        private string statut;

        /// <summary>
        /// Initialisation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_PreInit(object sender, EventArgs e)
        {

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Every later step reads Session["role"], so an anonymous session must leave here.
            if (Session["role"] == null) Response.Redirect("NotConnected.html");
            //recuperation des parametres
            table = Request.QueryString["Table"];
            // The status is required. OnOngletVisible and raffraichirListe call statut.Equals, so
            // a missing parameter throws, and the exception text is shown in myLabel.
            statut = Request.QueryString["statut"];


            //Si page est a sa premiere visite, alors on charge la liste
            if (IsPostBack == false)
            {
                //Initialiser l'ecran en focalisant le filtre
                ClientScript.RegisterStartupScript(this.Page.GetType(), "onload", "InitialiseScreen();", true);
                //Initie le style de trie
                Session["asc"] = asc;
                // A null sort column means no sort parameters are sent to the procedure.
                Session["derniereColonneTri"] = derniereColonneTri;
            }
            //sinon on rafraichit la liste avec le filtre
            else
            {
                //Dans le Asp that a cause d'un postback sur onchange de filtreBox ou bien d'un mouse over
                if (Request[postEventSourceID] == "UpdatePanelID")
                {
                    raffraichirListe();
                }
                //recupere les informations du style de trie
                try
                {
                    // A missing or expired Session entry makes the unboxing cast throw, and the
                    // list then falls back to ascending.
                    asc = (bool)Session["asc"];
                }
                catch (Exception err)
                {
                    asc = true;
                }
                // A null entry casts to null, which means no sort column.
                derniereColonneTri = (string)Session["derniereColonneTri"];
            }

            //Selection un element dans la liste et redirige vers la fiche de l'element selectionne
            if (Request[postEventSourceID] == "Selection")
            {
                // The argument is the Commande cell text set in myDataGrid_ItemDataBound. Redirect
                // ends the request, so the branches below do not run.
                Response.Redirect("~/Fiche.aspx?numCommande=" + Request[postEventArgumentID] + "&interframe=true");
            }
            //Trie la liste par la colonne cliquée
            else if (Request[postEventSourceID] == "Sort")
            {
                // The argument is the header cell text, which sort wraps in brackets.
                sort(Request[postEventArgumentID]);
            }
            else
            {
                // The grid is filled here only on the first visit. Postbacks refill it through the
                // refresh, sort or filter events.
                if (!IsPostBack)
                    OnOngletVisible();
            }
        }

        public void test(Object sender, EventArgs e)
        {
            int z = 0;
            int y = 1 / z;
        }

        /// <summary>
        /// Lister les BAT dans la bdd 
        /// </summary>
        /// <param name="columnTri"></param>
        /// <param name="filtre"></param>
        /// <returns></returns>
        private SqlDataReader listerBAT(string columnTri, bool order, string filtre)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            conn.Open();

            SqlCommand cmd = new SqlCommand("EX_zs_IXMEREL_DEMAT_BATS_Liste_get", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The status is always sent. Sort and filter parameters are added only when present.
            cmd.Parameters.AddWithValue("statut", statut);

            if (columnTri != null)
            {
                cmd.Parameters.AddWithValue("trirubrique", columnTri);
                cmd.Parameters.AddWithValue("trisens", order ? "asc" : "desc");
            }

            if (filtre != null)
            {
                // The filter is wrapped in percent signs, so "abc" is sent as "%abc%".
                cmd.Parameters.AddWithValue("filtre", "%" + filtre + "%");
            }

            // CDP users are restricted by their own tirid and COM users by tiridRep. Any other
            // role sends neither parameter.
            if (Session["role"].Equals("CDP"))
            {
                cmd.Parameters.AddWithValue("cdpId", (int)Session["tirid"]);
            }

            if (Session["role"].Equals("COM"))
            {
                cmd.Parameters.AddWithValue("repId", (int)Session["tiridRep"]);
            }

            // The returned reader owns the connection, which closes only when the reader is
            // closed.
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Lister les OF dans la bdd 
        /// </summary>
        /// <param name="columnTri"></param>
        /// <param name="filtre"></param>
        /// <returns></returns>
        private SqlDataReader lister(string columnTri, bool order, string filtre)
        {

            SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            conn.Open();

            // Same contract as listerBAT but a different procedure, used only for the "00 - En
            // saisie" status.
            SqlCommand cmd = new SqlCommand("EX_zs_IXMEREL_DEMAT_COMMANDES_get", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("statut", statut);

            if (columnTri != null)
            {
                cmd.Parameters.AddWithValue("trirubrique", columnTri);
                cmd.Parameters.AddWithValue("trisens", order ? "asc" : "desc");
            }

            if (filtre != null)
            {
                cmd.Parameters.AddWithValue("filtre", "%" + filtre + "%");
            }

            if (Session["role"].Equals("CDP"))
            {
                cmd.Parameters.AddWithValue("cdpId", (int)Session["tirid"]);
            }

            if (Session["role"].Equals("COM"))
            {
                cmd.Parameters.AddWithValue("repId", (int)Session["tiridRep"]);
            }


            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Initialiser la liste.
        /// Fait la mise en forme et charge la vue liste selon le statut
        /// </summary>
        private void OnOngletVisible()
        {
            //On charge la liste
            try
            {
                SqlDataReader reader;
                //Ici on met la requête dont on a besoin, OF ou BAT
                if(statut.Equals("00 - En saisie"))
                    reader = lister(null, false, null);
                else
                    reader = listerBAT(null, false, null);

                dt.Load(reader);

                //Libelle de la DataGrid
                nbLignesLabel.Text = dt.Rows.Count.ToString() + " ligne(s)";

                //Declaration de la DataGrid (Tableau contenant la liste)
                myDataGrid.DataSource = dt.DefaultView;
                //Remplissage de la DataGrid
                myDataGrid.DataBind();
                myDataGrid.CssClass = "mGrid";

                // A status that is not listed below leaves the title as it was.
                if (statut != null)
                {
                    switch (statut)
                    {
                        case "00 - En saisie":
                            titreLabel.Text = "Commandes en saisie";
                            break;
                        case "10 - Enregistrée":
                            titreLabel.Text = "FAB enregistrées";
                            break;
                        case "20 - En production":
                            titreLabel.Text = "FAB en production";
                            break;
                        case "30 - Prête":
                            titreLabel.Text = "FAB prêts";
                            break;
                        case "40 - BAT Transmis":
                            titreLabel.Text = "FAB transmises à l'annonceur";
                            break;
                        case "50 - Validée annonceur":
                            titreLabel.Text = "FAB validées par l'annonceur";
                            break;
                        case "60 - Commentée":
                            titreLabel.Text = "FAB commentées par l'annonceur";
                            break;
                        case "70 - Terminée":
                            titreLabel.Text = "FAB terminées";
                            break;
                        case "99 - Annulée":
                            titreLabel.Text = "FAB annulées";
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure, such as a missing status or an SQL error, puts the full exception
                // text in place of the list.
                myLabel.Text = err.ToString();
            }
        }

        /// <summary>
        /// Raffraichi la liste avec ou sans filtrage
        /// </summary>
        public void raffraichirListe()
        {
            try
            {
                string filtre = null;
                // The filter applies only from 3 characters. Shorter text lists everything with
                // the current sort.
                if (filtreBox.Text.Length >= 3)
                {
                    filtre = filtreBox.Text;
                    //On recharge la liste avec le filtre
                    SqlDataReader reader;
                    if (statut.Equals("00 - En saisie"))
                        reader = lister(derniereColonneTri, asc, filtre); //OF
                    else
                        reader = listerBAT(derniereColonneTri, asc, filtre); //BAT

                    // A new table is used so the filtered rows replace the previous ones.
                    dt = new DataTable();
                    dt.Load(reader);
                    //Mettre a jour le nombre de ligne (si modification du filtre)
                    nbLignesLabel.Text = dt.Rows.Count.ToString() + " ligne(s)";
                    myDataGrid.DataSource = dt.DefaultView;
                    myDataGrid.DataBind();
                }
                else
                {
                    //On recharge la liste sans filtre
                    SqlDataReader reader;
                    if (statut.Equals("00 - En saisie"))
                        reader = lister(derniereColonneTri, asc, null); //OF
                    else
                        reader = listerBAT(derniereColonneTri, asc, null); //BAT

                    dt.Load(reader);
                    //Mettre a jour le nombre de ligne (si modification du filtre)
                    nbLignesLabel.Text = dt.Rows.Count.ToString() + " ligne(s)";
                    myDataGrid.DataSource = dt.DefaultView;
                    myDataGrid.DataBind();
                }
            }
            catch (Exception err)
            {
                myLabel.Text = err.ToString();
            }
        }

        /// <summary>
        /// Trie la liste par la colonne cliquee
        /// </summary>
        /// <param name="ColumnName"></param>
        private void sort(string ColumnName)
        {
            //Trie croissant ou decroissant
            if (derniereColonneTri != null && this.derniereColonneTri.Equals("[" + ColumnName + "]"))
                asc = !asc;
            else
                asc = true;

            // The brackets are stored, so the comparison above must include them to match.
            derniereColonneTri = "[" + ColumnName + "]";

            //Met a jour le nouveau style de trie
            Session["asc"] = asc;
            // Saved so the next postback restores this sort in Page_Load.
            Session["derniereColonneTri"] = derniereColonneTri;

            //Raffraichit la liste
            raffraichirListe();
        }

        /// <summary>
        /// Lors du changement du filtre, raffraichi la liste
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void filtreBox_TextChanged(object sender, EventArgs e)
        {
            raffraichirListe();
        }

        /// <summary>
        /// Lors de la construction d'une ligne de la DataGrid :
        /// 1) on ajoute un effet beige au MouseOver
        /// 2) on ajoute la redirection vers la page fiche lors d'un clique
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void myDataGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows get hover and selection. Header cells get the sort click, and other
            // row types get nothing.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                //CssClass pour alternating item
                if (e.Item.ItemType == ListItemType.AlternatingItem)
                {
                    e.Item.Attributes.Add("onmouseover", "this.style.backgroundColor='beige';this.style.cursor='hand'");
                    e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor='#ffffff';");
                }
                //CssClass pour item normal
                else
                {
                    e.Item.Attributes.Add("onmouseover", "this.style.backgroundColor='beige';this.style.cursor='pointer'");
                    e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor='#FFFFFF';");
                }
                //redirection "Fiche.aspx" mettre le nom de la case a ajouter dans GetCellByHeaderText
                e.Item.Attributes.Add("onclick", "javascript:__doPostBack('Selection' ,'" + GetCellByHeaderText(e.Item, "Commande").Text + "')");//case a utiliser pour la colonne de destination
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                for (int i = 0; i < e.Item.Cells.Count; i++)
                {
                    // The header text is posted as the column name to sort by.
                    e.Item.Cells[i].Attributes.Add("onclick", "javascript:__doPostBack('Sort' ,'" + e.Item.Cells[i].Text + "')");
                }
            }
        }

        /// <summary>
        /// Retourne la cellule de l'entete correspondant a la colonne passee en parametre
        /// </summary>
        /// <param name="item"></param>
        /// <param name="headerText"></param>
        /// <returns></returns>
        public TableCell GetCellByHeaderText(DataGridItem item, string headerText)
        {
            if (item == null || headerText == null)
            {
                return null;
            }

            // If the naming container is not a DataGrid, dg is null and the index lookup returns
            // -1.
            DataGrid dg = item.NamingContainer as DataGrid;
            int index = this.GetIndexByHeaderText(dg.Columns, headerText);
            if (index >= 0)
            {
                return item.Cells[index];
            }

            return null;
        }

        /// <summary>
        /// Retourne l'index correspondant a l'entete passee en parametre
        /// </summary>
        /// <param name="cols"></param>
        /// <param name="headerText"></param>
        /// <returns></returns>
        private int GetIndexByHeaderText(DataGridColumnCollection cols, string headerText)
        {
            if (cols == null)
            {
                return -1;
            }

            for (int i = 0; i < cols.Count; i++)
            {
                // The match is exact and case-sensitive, and the first matching column wins.
                if (cols[i].HeaderText == headerText)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

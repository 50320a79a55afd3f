/*
 * Lists the leave requests of the logged-in user in a DataGrid, with sorting, filtering and row
 * selection. The user code comes from Session["tircode"] and is sent to the stored procedure. Sort
 * direction, sort column and filter flag are kept in Session because page fields reset on every
 * request. The first load fills the grid through OnOngletVisible, and later sort or filter events
 * call raffraichirListe. Clicking a row opens DemandeConges.aspx for that row's id, and the button
 * opens it with no id.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;
using System.IO;   // utile pour lecture fichiers textes
using System.Web.UI; //utile pour event client


using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ShowListe
{
    public partial class ListeMesConges : System.Web.UI.Page
    {

        /// <summary>
        /// Rebuilt on each query; it holds only the rows bound during this request.
        /// </summary>
        DataTable dt = new DataTable();


        string table;
        string statut;
        /// <summary>
        /// Set in Page_Load before any query, because lister sends it as codeIntervenant.
        /// </summary>
        string login;

        String derniereColonneTri = null;

        bool asc = false;

        bool isFiltering = false;



        protected void Page_PreInit(Object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["role"] == null) Response.Redirect("NotConnected.html");

            login = Session["tircode"].ToString();
            table = Request.QueryString["Table"];
            statut = Request.QueryString["statut"];


            // The grid's onclick script posts back with target "Selection" and the row index. Cell
            // 1 of that item is taken as the action id.
            if (Request[postEventSourceID] == "Selection")
            {

                string idAction = myDataGrid.Items[Int32.Parse(Request[postEventArgumentID])].Cells[1].Text;

                Response.Redirect("~/DemandeConges.aspx?id=" + idAction);

            }
            else
            {

                if (!IsPostBack)
                {

                    // The first visit resets sort and filter state. These are the same session
                    // keys ListeBAT uses, so the two pages share this state.
                    Session["wasFiltering"] = "False";

                    Session["asc"] = asc;
                    Session["derniereColonneTri"] = derniereColonneTri;
                    Session["isFiltering"] = (isFiltering) ? "True" : "False";

                    OnOngletVisible();

                }
                else
                {

                    // Keeps the previous request's filter flag before the handlers run.
                    Session["wasFiltering"] = Session["isFiltering"];

                    if (Request[postEventSourceID] == "TextBox")
                    {
                        filtreBox.Focus();
                    }

                    try
                    {
                        asc = (bool)Session["asc"];
                        isFiltering = (Session["isFiltering"].Equals("True"));
                    }
                    catch (Exception ex)
                    {
                        asc = true;
                        isFiltering = false;
                    }



                    // A missing entry casts to null, which lister treats as "no sort".
                    derniereColonneTri = (String)Session["derniereColonneTri"];
                }


            }


        }

        public void test(Object sender, EventArgs e)
        {

            int zero = 0;
            int a = 1 / zero;

        }

        /// <summary>
        /// Returns an open reader whose connection closes when the reader is closed. Sort
        /// parameters are added only when a column is given, and the filter is wrapped in % on both
        /// sides.
        /// </summary>
        SqlDataReader lister(String columnTri, bool order, String filtre)
        {


            SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);

            myConnection.Open();

            SqlCommand cmd;

            cmd = new SqlCommand("EX_zs_IXMEREL_CONGES_get", myConnection);


            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("codeIntervenant", login);

            if (columnTri != null)
            {
                cmd.Parameters.AddWithValue("trirubrique", columnTri);
                cmd.Parameters.AddWithValue("trisens", (order) ? "asc" : "desc");
            }

            if (filtre != null) {
                cmd.Parameters.AddWithValue("filtre", "%" + filtre + "%");
            }

            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }


        private void OnOngletVisible()
        {
            try
            {


                // No sort or filter on the first display.
                SqlDataReader liste = lister(null, false, null);

                dt.Load(liste);

                nbLignesLabel.Text = dt.Rows.Count + " ligne(s)";

                myDataGrid.DataSource = dt.DefaultView;

                myDataGrid.DataBind();

                // Set only on the first load. On postbacks the grid keeps the class it already
                // has.
                myDataGrid.CssClass = "mGrid";

            }
            catch (Exception e)
            {
                myLabel.Text = e.ToString();
            }
        }


        public void raffraichirListe()
        {

            try
            {
                String filtre = "";

                // Three characters are needed to filter. For example, "ma" leaves the filter ""
                // (sent as "%%"), and "mar" sends "%mar%".
                if (filtreBox.Text.Length >= 3)
                {
                    isFiltering = true;
                    filtre = filtreBox.Text;

                    filtreBox.BorderWidth = 0;
                }
                else
                {
                    isFiltering = false;
                }

                // Read back by Page_Load on the next postback, so filtreBox_TextChanged can tell
                // that a filter was active.
                Session["isFiltering"] = (isFiltering) ? "True" : "False";

                SqlDataReader liste = lister(derniereColonneTri, asc, filtre);


                dt = new DataTable();

                dt.Load(liste);

                nbLignesLabel.Text = dt.Rows.Count + " ligne(s)";

                myDataGrid.DataSource = dt.DefaultView;

                myDataGrid.DataBind();




            }
            catch (Exception e)
            {
                myLabel.Text = e.ToString();
            }
        }

        protected void myDataGrid_SortCommand(Object source, DataGridSortCommandEventArgs e)
        {


            String sortColumn = e.SortExpression;

            // Same column toggles direction, any other resets to ascending. For example, clicking
            // Date twice gives "[Date]" asc and then desc.
            if (derniereColonneTri != null && derniereColonneTri.Equals("[" + sortColumn + "]"))
                asc = !asc;
            else
                asc = true;

            derniereColonneTri = "[" + sortColumn + "]";

            Session["asc"] = asc;
            Session["derniereColonneTri"] = derniereColonneTri;



            raffraichirListe();


        }

        protected void filtreBox_TextChanged(object sender, EventArgs e)
        {

            filtreBox.BorderColor = System.Drawing.Color.Red;
            filtreBox.BorderWidth = 1;

            // Querying again when a filter was active lets clearing the box below three characters
            // bring back every row.
            if (isFiltering || filtreBox.Text.Length >= 3)
            {
                raffraichirListe();
            }
        }

        protected void TreeView1_SelectedNodeChanged(Object sender, EventArgs e)
        {
            raffraichirListe();
        }


        protected void myDataGrid_ItemCreated(Object sender, DataGridItemEventArgs e)
        {

            // Skips header, footer and pager items; only data rows can be clicked.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {


                if (e.Item.ItemType == ListItemType.AlternatingItem)
                {
                    e.Item.Attributes.Add("onmouseover", "this.style.backgroundColor='beige';this.style.cursor='hand'");
                    e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor='#ffffff';");
                }
                else
                {
                    e.Item.Attributes.Add("onmouseover", "this.style.backgroundColor='beige';this.style.cursor='pointer'");
                    e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor='#FFFFFF';");

                }


                // Posts back with target "Selection" and this row's ItemIndex, which Page_Load
                // uses to look up the row.
                e.Item.Attributes.Add("onclick", "javascript:__doPostBack('Selection' ,'" + e.Item.ItemIndex + "')");
            }
        }

        protected void demandeCongesBouton_Click(object sender, EventArgs e)
        {
            // Without an id, the request page opens for a new request.
            Response.Redirect("~/DemandeConges.aspx");
        }

    }
}

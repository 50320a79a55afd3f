/*
 * A page with an empty load handler and one static page method that returns every TIRCODE from
 * TIERS starting with the given term.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.Services;

namespace ShowListe
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        [WebMethod]
        public static List<string> GetCompletionList(string term)
        {
            List<string> completionList = new List<string>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            conn.Open();

            // The term is bound as a parameter, and the trailing % is appended in SQL, so "AB"
            // matches "AB12" and an empty term returns every code.
            SqlCommand cmd = new SqlCommand("SELECT TIRCODE FROM TIERS WHERE TIRCODE LIKE @param +'%'", conn);
            cmd.Parameters.AddWithValue("@param", term);
            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                completionList.Add(reader["TIRCODE"].ToString());
            }
            // The reader and the connection are closed in this order only after all rows have been
            // copied into the list.
            reader.Close();
            conn.Close();
            return completionList;
        }
    }
}

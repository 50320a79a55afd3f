/*
 * Static data-access helpers, each of which opens its own connection from the ConnectionString app
 * setting and runs one stored procedure. Methods that return nothing close the connection
 * themselves. Methods that return a reader use CloseConnection, so the caller must close the
 * reader to free the connection. rapprocherCommandeBAT reads the procedure's return value and
 * turns it into a bool.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;
using System.IO;   // utile pour lecture fichiers textes



namespace ShowListe
{
    public class Procedures
    {

        //---------------------- LISTE DES CONGES
        public static void setListeConges(int id, String annee, int nbConges)
        {
            // Sends the user id, year and leave count for one user to the set procedure.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);

            myConnection.Open();

            SqlCommand procedure = new SqlCommand("EX_zs_IXMEREL_CONGES_users_set", myConnection);


            procedure.CommandType = CommandType.StoredProcedure;
            procedure.Parameters.AddWithValue("idUtilisateur", id);
            procedure.Parameters.AddWithValue("annee", annee);
            procedure.Parameters.AddWithValue("nbConges", nbConges);


            procedure.ExecuteNonQuery();


            myConnection.Close();



        }

        public static SqlDataReader getListeConges(String filtre)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);

            myConnection.Open();

            SqlCommand procedure = new SqlCommand("EX_zs_IXMEREL_CONGES_users_get", myConnection);


            procedure.CommandType = CommandType.StoredProcedure;
            // A null filter becomes "%%", since concatenation treats null as empty.
            procedure.Parameters.AddWithValue("filtre", "%" + filtre + "%");


            SqlDataReader reader = procedure.ExecuteReader(CommandBehavior.CloseConnection);


            return reader;




        }



        /// <summary>
        /// Returns the open reader for the login procedure, with the session id, login and password
        /// as inputs.
        /// </summary>
        public static SqlDataReader login(String idSession,String login , String password)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);

            myConnection.Open();

            SqlCommand LOGIN_proc = new SqlCommand("EX_zs_utilisateur_LOGIN", myConnection);
            LOGIN_proc.CommandType = CommandType.StoredProcedure;

            LOGIN_proc.Parameters.AddWithValue("idSession", idSession);
            LOGIN_proc.Parameters.AddWithValue("login", login);
            LOGIN_proc.Parameters.AddWithValue("password", password);
            
            // Output parameters are filled only after the returned reader has been closed, so
            // callers must close it before reading isConnected.
            SqlParameter outputParam = new SqlParameter("isConnected", DbType.Byte);

            outputParam.Direction = ParameterDirection.Output;
            LOGIN_proc.Parameters.Add(outputParam);




            SqlDataReader myReader = LOGIN_proc.ExecuteReader(CommandBehavior.CloseConnection);

            return myReader;

        }


        /// <summary>
        /// Used by EnvoiProd and RetourCdp to write status strings such as "20 - En production" or
        /// "30 - Prête" for an order.
        /// </summary>
        public static void changeStatut(String numCommande, String statut)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);

            myConnection.Open();

            SqlCommand procedure = new SqlCommand("EX_zs_IXMEREL_DEMAT_COMMANDE_set_STATUT", myConnection);


            procedure.CommandType = CommandType.StoredProcedure;
            procedure.Parameters.AddWithValue("numCommande",  numCommande);
            procedure.Parameters.AddWithValue("statut", statut);


            procedure.ExecuteNonQuery();


            myConnection.Close();



        }

        //----------------------------- UPDATE CONGE 

        public static void updateConge(String id, DateTime dateDebut, DateTime dateFin, string timeDebut, string timeFin, string resultat, string description, string statut)
        {
        SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);


            myConnection.Open();

            // Passes the action id, start and end dates with their times, result, description and
            // status to the update procedure.
            SqlCommand procedure = new SqlCommand("EX_zs_IXMEREL_CONGE_set", myConnection);


            procedure.CommandType = CommandType.StoredProcedure;
            procedure.Parameters.AddWithValue("idAction",  id);
            procedure.Parameters.AddWithValue("TIADATEDEBUT", dateDebut);
            procedure.Parameters.AddWithValue("TIATIMEDEBUT ", timeDebut);
            procedure.Parameters.AddWithValue("TIADATEFIN ", dateFin);
            procedure.Parameters.AddWithValue("TIATIMEFIN ", timeFin);
            procedure.Parameters.AddWithValue("TIARESULTAT ", resultat);
            procedure.Parameters.AddWithValue("TIADESCRIPTION ", description);
            procedure.Parameters.AddWithValue("TIASTATUS ", statut);

            procedure.ExecuteNonQuery();

            myConnection.Close();
        }

        //-------------------------------------Rapprochement BAT Commande
        public static bool rapprocherCommandeBAT(string numCommande, string numBat) {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);

            myConnection.Open();

            SqlCommand procedure = new SqlCommand("EX_zs_IXMEREL_DEMAT_BAT_rapprocher ", myConnection);


            procedure.CommandType = CommandType.StoredProcedure;

            // Captures the procedure's RETURN value, not a result set.
            procedure.Parameters.Add("@retValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            procedure.Parameters.AddWithValue("numCommande", numCommande);
            procedure.Parameters.AddWithValue("numBat", numBat);

            procedure.ExecuteNonQuery();

            myConnection.Close();

            // Parameter values stay on the command, so they can be read after Close. Only 1 gives
            // true; 0 or any other value gives false.
            int returnValue = (int)(procedure.Parameters["@retValue"].Value);

            return returnValue == 1;
        
        }

    }
}

using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Web;

namespace ShowListe
{
    /// <summary>
    /// Client de l'API web de l'ERP (POST de champs de formulaire, réponses XML)
    /// </summary>
    public static class API
    {
        //Rubriques d'une action de congés, sous les noms que lit DemandeConges
        private const string RUBRIQUES_CONGE = "TIRCODE as demandeur, TIADATEDEBUT as dateDebut, TIADATEFIN as dateFin, TIATIMEDEBUT as heureDebut, TIATIMEFIN as heureFin, TIARESULTAT as resultat, TIADESCRIPTION as commentaire";

        /// <summary>
        /// Envoie les parametres (corps de formulaire) a l'url et retourne le texte de la reponse
        /// </summary>
        public static string call(string url, string parameters)
        {
            using (WebClient client = new WebClient())
            {
                // UTF-8 is used to decode the XML response, so accented characters come back
                // intact.
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // A non-success HTTP status raises WebException, which is not caught here and
                // reaches the caller.
                return client.UploadString(url, "POST", parameters);
            }
        }

        /// <summary>
        /// Arguments after the key are name/value pairs in order, so their count must be even; an
        /// odd count makes champs[i + 1] throw IndexOutOfRangeException. The database field is
        /// always sent first. For example, appeler(k, "a", "1") posts database=...&amp;a=1 to the
        /// URL read from setting k.
        /// </summary>
        internal static string appeler(string cleUrl, params string[] champs)
        {
            string parameters = "database=" + HttpUtility.UrlEncode(ConfigurationManager.AppSettings["apiGetActionDatabase"]);
            for (int i = 0; i < champs.Length; i += 2)
            {
                // Names and values are URL-encoded so that a value holding '&', '=' or spaces
                // (XML, filters) cannot split into extra fields.
                parameters += "&" + HttpUtility.UrlEncode(champs[i]) + "=" + HttpUtility.UrlEncode(champs[i + 1]);
            }
            return call(ConfigurationManager.AppSettings[cleUrl], parameters);
        }

        //----------------------------- ACTIONS (congés)
        public static string getAction(string id)
        {
            // The filter keeps the placeholder #1, and the id is sent in a separate field named
            // "#1".
            return appeler("apiGetActionsUrl", "rubriques", RUBRIQUES_CONGE, "filtre", "TIAID = '#1'", "#1", id);
        }

        public static string sendDemandeConges(string xml)
        {
            return appeler("apiAddActionsUrl", "xml", xml, "profile", ConfigurationManager.AppSettings["apiAddActionProfil"]);
        }

        public static string supprimerDemandeConge(string id)
        {
            return appeler("apiDeleteActionUrl", "idAction", id);
        }

        //----------------------------- DOCUMENTS (commandes et FAB)
        public static string getGraphistes()
        {
            return appeler("apiGetGraphistesUrl");
        }

        public static string changeGraphiste(string num, string code)
        {
            return appeler("apiSetGraphisteUrl", "numero", num, "graphiste", code);
        }

        public static string updateDateSpecifique(string cleRubrique, DateTime date, string num)
        {
            // cleRubrique is a settings key, and the rubric name sent is its configured value. The
            // date is sent without a time zone, and HH gives a 24-hour clock.
            return appeler("apiSetDateUrl", "numero", num, "rubrique", ConfigurationManager.AppSettings[cleRubrique], "date", date.ToString("yyyy-MM-ddTHH:mm:ss"));
        }

        public static string sendMail(string modele, string num)
        {
            return appeler("apiSendMailUrl", "modele", modele, "numero", num);
        }
    }

    /// <summary>
    /// Automates de l'ERP (swapi)
    /// </summary>
    public static class swapiAPI
    {
        //Transforme la commande en saisie d'identifiant id en sa fiche de fabrication
        public static string transfo_ensaisie_bats(string id)
        {
            return API.appeler("apiTransfoUrl", "id", id);
        }
    }
}

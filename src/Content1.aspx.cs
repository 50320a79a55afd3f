/*
 * Copies the text of two text boxes into labels: the order number goes to numOrdreLabel and the
 * BAT path to pdfPath. Page_Init makes each box post back on blur with the argument "OnBlur". On a
 * postback, Page_Load passes the posted event source and argument to HandleCustomPostbackEvent,
 * which matches them against each box. The TextChanged handlers call the same update methods, so a
 * blur that also changes the text only writes the same label twice.
 */
using System;
using System.Web;
using System.IO;   // utile pour lecture fichiers textes
using System.Web.UI; //utile pour event client
using System.Data.SqlClient;


using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ShowListe
{
    public partial class Content1 : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                // These are the hidden fields that __doPostBack fills with the target control and
                // its argument.
                string ctrlname = Page.Request.Params[Page.postEventSourceID];

                string args = Page.Request.Params[Page.postEventArgumentID];

                HandleCustomPostbackEvent(ctrlname, args);


            }
            else
                numOrdreBox.Focus();



        }


        protected void numOrdreBox_TextChanged(object sender, EventArgs e)
        {
            searchNumOrdre();
        }

        protected void Page_Init(object sender, EventArgs e)
        {

            string postbackRef = Page.ClientScript.GetPostBackEventReference(numOrdreBox, "OnBlur");
            string postbackRefBat = Page.ClientScript.GetPostBackEventReference(batBox, "OnBlur");


            numOrdreBox.Attributes.Add("onblur", postbackRef);
            batBox.Attributes.Add("onblur", postbackRefBat);
        }

        void searchNumOrdre()
        {

            numOrdreLabel.Text = "Numéro d'ordre: " + numOrdreBox.Text;



        }

        void searchBat() {
            pdfPath.Text = "Fichier BAT présent dans : " + batBox.Text;
        }
        void HandleCustomPostbackEvent(string ctrlName, string args)
        {

            // Both the box's UniqueID and the "OnBlur" argument must match, so other postbacks
            // leave the labels as they are.
            if ((ctrlName == numOrdreBox.UniqueID) && (args == "OnBlur"))
            {
                searchNumOrdre();

            }


            if ((ctrlName == batBox.UniqueID) && (args == "OnBlur"))
            {
                searchBat();
            }

        }


        protected void batBox_TextChanged(object sender, EventArgs e)
        {
            searchBat();

        }
    }
}

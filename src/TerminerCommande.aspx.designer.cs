namespace ShowListe
{
    public partial class TerminerCommande
    {
        protected global::System.Web.UI.WebControls.TextBox batBox;
        protected global::System.Web.UI.WebControls.Label pdfPath;
        protected global::System.Web.UI.WebControls.Button sendButton;
    }
}

namespace ShowListe
{
    public partial class SaisieCommande
    {
        protected global::System.Web.UI.WebControls.TextBox numOrdreBox;
        protected global::System.Web.UI.WebControls.TextBox supportBox;
        protected global::System.Web.UI.WebControls.TextBox mailBox;
    }
}

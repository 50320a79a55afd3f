namespace ShowListe
{
    public partial class SaisieOF
    {
        protected global::System.Web.UI.WebControls.TextBox numOrdreBox;
        protected global::System.Web.UI.WebControls.TextBox supportBox;
        protected global::System.Web.UI.WebControls.TextBox societeBox;
        protected global::System.Web.UI.WebControls.TextBox nomClientBox;
        protected global::System.Web.UI.WebControls.TextBox numTelBox;
        protected global::System.Web.UI.WebControls.TextBox mailBox;
        protected global::System.Web.UI.WebControls.TextBox sizeOnPage;
    }
}

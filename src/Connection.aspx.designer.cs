namespace ShowListe
{
    public partial class Connection
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox loginBox;
        protected global::System.Web.UI.WebControls.TextBox passwordBox;
        protected global::System.Web.UI.WebControls.Button connexionBouton;
        protected global::System.Web.UI.WebControls.Label messageLabel;
    }
}

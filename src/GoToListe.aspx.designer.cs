namespace ShowListe
{
    public partial class GoToListe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox tableBox;

        protected global::System.Web.UI.WebControls.Button goToListeButton;
    }
}

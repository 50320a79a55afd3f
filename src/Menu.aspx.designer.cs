namespace ShowListe
{
    public partial class Menu
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

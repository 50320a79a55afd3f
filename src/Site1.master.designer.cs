namespace ShowListe
{
    public partial class Site1
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Infos;
        protected global::System.Web.UI.WebControls.LinkButton deconnexionButton;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Menu;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Listes;
        protected global::System.Web.UI.WebControls.Button CongesButton;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Button congesDemandesButton;
        protected global::System.Web.UI.WebControls.Button congesValidesButton;
        protected global::System.Web.UI.WebControls.Button congesRefusesButton;
        protected global::System.Web.UI.WebControls.Button congesListeNb;
        protected global::System.Web.UI.HtmlControls.HtmlIframe content;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;
    }
}

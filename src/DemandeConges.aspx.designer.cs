namespace ShowListe
{
    public partial class DemandeConges
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.WebControls.Table myTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl myDiv;
        protected global::System.Web.UI.WebControls.Label titleLabel;
        protected global::System.Web.UI.WebControls.Literal Literal1;
        protected global::System.Web.UI.WebControls.Calendar dateDebutCalendar;
        protected global::System.Web.UI.WebControls.Calendar dateFinCalendar;
        protected global::System.Web.UI.WebControls.TextBox commentaireTextBox;
        protected global::System.Web.UI.WebControls.ListBox heureDebutListBox;
        protected global::System.Web.UI.WebControls.ListBox heureFinListBox;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl statutLabel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl statutListBox;
        protected global::System.Web.UI.WebControls.ListBox myListBox;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl nextStatutDiv;
        protected global::System.Web.UI.WebControls.HiddenField resultatField;
        protected global::System.Web.UI.WebControls.Button validerBouton;
        protected global::System.Web.UI.WebControls.Button supprimerBouton;
    }
}

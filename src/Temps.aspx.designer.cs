namespace ShowListe
{
    public partial class Temps
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl addActionDIV;
        protected global::System.Web.UI.WebControls.Label errorLabel;
        protected global::System.Web.UI.WebControls.Label labelCodeAffaire;
        protected global::System.Web.UI.WebControls.TextBox textCodeAffaire;
        protected global::System.Web.UI.WebControls.Label labelTypeTiers;
        protected global::System.Web.UI.WebControls.TextBox textTypeTiers;
        protected global::System.Web.UI.WebControls.Label labelCodeTiers;
        protected global::System.Web.UI.WebControls.TextBox textCodeTiers;
        protected global::System.Web.UI.WebControls.Label labelDate;
        protected global::System.Web.UI.WebControls.TextBox textDate;
        protected global::System.Web.UI.WebControls.Label labelHeureDebut;
        protected global::System.Web.UI.WebControls.TextBox textHeureDebut;
        protected global::System.Web.UI.WebControls.Label labelHeureFin;
        protected global::System.Web.UI.WebControls.TextBox textHeureFin;
        protected global::System.Web.UI.WebControls.Label labelQuantite;
        protected global::System.Web.UI.WebControls.TextBox textQuantite;
        protected global::System.Web.UI.WebControls.Label labelTypeOperation;
        protected global::System.Web.UI.WebControls.DropDownList dropTypeOperation;
        protected global::System.Web.UI.WebControls.Button boutonValider;
        protected global::System.Web.UI.WebControls.Label myLabel;
        protected global::System.Web.UI.WebControls.TextBox dateFiltre;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox codeAffaireFiltre;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox codeClientFiltre;
        protected global::System.Web.UI.UpdatePanel myUpdatePanel;
        protected global::System.Web.UI.WebControls.Label nbLignesLabel;
        protected global::System.Web.UI.WebControls.DataGrid myDataGrid;
    }
}

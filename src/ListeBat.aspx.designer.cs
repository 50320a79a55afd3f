namespace ShowListe
{
    public partial class ListeBAT
    {
        protected global::System.Web.UI.WebControls.Panel myDiv;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label titreLabel;

        protected global::System.Web.UI.WebControls.Label myLabel;

        protected global::System.Web.UI.WebControls.TextBox filtreBox;

        protected global::System.Web.UI.UpdatePanel myUpdatePanel;

        protected global::System.Web.UI.WebControls.Label nbLignesLabel;

        protected global::System.Web.UI.WebControls.DataGrid myDataGrid;
    }
}

namespace ShowListe
{
    public partial class Content1
    {
        protected global::System.Web.UI.WebControls.TextBox numOrdreBox;

        protected global::System.Web.UI.WebControls.Label numOrdreLabel;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::System.Web.UI.WebControls.TextBox batBox;

        protected global::System.Web.UI.WebControls.Label pdfPath;

        protected global::System.Web.UI.WebControls.Button sendButton;
    }
}

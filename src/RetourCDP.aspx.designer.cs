namespace ShowListe
{
    public partial class RetourCdp
    {
        protected global::System.Web.UI.WebControls.TextBox numOrdreBox;

        protected global::System.Web.UI.WebControls.TextBox batBox;
    }
}

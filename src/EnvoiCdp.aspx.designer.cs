namespace ShowListe
{
    public partial class EnvoiCdp
    {
        protected global::System.Web.UI.WebControls.TextBox numOrdreBox;
    }
}

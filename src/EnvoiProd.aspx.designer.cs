namespace ShowListe
{
    public partial class EnvoiProd
    {
        protected global::System.Web.UI.WebControls.TextBox numOrdreBox;
    }
}

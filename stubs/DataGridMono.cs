// Correctif pour le DataGrid du System.Web de Mono : quand le style du contrôle a un état (CssClass posé
// par le code après le DataBind, comme Liste et ListeMesConges), Mono l'enregistre à la place où son
// LoadViewState lit des colonnes, et le postback suivant échoue (InvalidCastException). Ce DataGrid
// n'enregistre pas cet état de style ; compilé dans l'application, déclaré dans le balisage des listes.
namespace Stubs
{
    public class DataGridMono : System.Web.UI.WebControls.DataGrid
    {
        protected override object SaveViewState()
        {
            object[] etat = base.SaveViewState() as object[];
            if (etat != null && etat.Length > 9)
                etat[9] = null;
            return etat;
        }
    }
}

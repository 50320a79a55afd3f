// Stand-in pour System.Web.UI.HtmlControls.HtmlIframe (type de .NET 4.5) que le System.Web de Mono
// n'a pas : Site1.master et Fiche s'en servent. Compilé dans l'application (avertissement CS0436 attendu).
namespace System.Web.UI.HtmlControls
{
    public class HtmlIframe : HtmlContainerControl
    {
        public HtmlIframe() : base("iframe") { }

        // Le parseur de Mono appelle ce constructeur avec le nom de la balise
        public HtmlIframe(string tag) : base("iframe") { }

        public string Src
        {
            get { return Attributes["src"] ?? ""; }
            set { Attributes["src"] = value; }
        }
    }
}

/*
 * Checks the status lists and the pages around them. It covers which orders each user sees, the
 * filter, sorting, and opening a sheet from a row in Liste and ListeBat. It also covers the Site1
 * buttons that set a status for a typed number, the on-blur lookups of Content1, the WebForm1
 * suggestion method, and GoToListe.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ShowListe.Tests;

[Collection("Programme")]
public class ListesTests
{
    /// <summary>
    /// The status is passed as its full label in the query string, code and text together.
    /// </summary>
    const string EnSaisie = "Liste.aspx?statut=00 - En saisie";

    [Fact]
    public async Task Liste_LesCommandesDuStatut_SeulementCellesDuCdpOuDuCommercial()
    {
        var v = new Navigateur();
        await v.Connecter("cdp1");
        await v.Get(EnSaisie);
        Assert.Contains("Commandes en saisie", v.Texte);
        Assert.Contains("2 ligne(s)", v.Texte);
        // The same status list differs by user: cdp1 sees C0001 and C0003, com1 sees C0001 and
        // C0004.
        Assert.Equal(new[] { "C0001", "C0003" }, v.Colonne(0));

        v = new Navigateur();
        await v.Connecter("com1");
        await v.Get(EnSaisie);
        Assert.Equal(new[] { "C0001", "C0004" }, v.Colonne(0));
        await v.Get("Liste.aspx?statut=70 - Terminée");
        Assert.Contains("FAB terminées", v.Texte);
        Assert.Equal(new[] { "F0701" }, v.Colonne(0));
    }

    [Fact]
    public async Task Liste_FiltreAPartirDeTroisCaracteres_TriEtInversion()
    {
        var v = new Navigateur();
        await v.Connecter("cdp1");
        await v.Get(EnSaisie);
        // "03" has two characters and leaves both rows. "1003" has four, so the filter applies and
        // keeps only C0003.
        await v.Evenement("UpdatePanelID", "", ("ctl00$Listes$filtreBox", "03"));
        Assert.Equal(new[] { "C0001", "C0003" }, v.Colonne(0));
        await v.Evenement("UpdatePanelID", "", ("ctl00$Listes$filtreBox", "1003"));
        Assert.Equal(new[] { "C0003" }, v.Colonne(0));
        Assert.Contains("1 ligne(s)", v.Texte);

        // The filter is cleared first so the sort checks see both rows. A second Sort on Parution
        // reverses the first, and Sort on Commande gives ascending numbers.
        await v.Evenement("UpdatePanelID", "", ("ctl00$Listes$filtreBox", ""));
        await v.Evenement("Sort", "Parution");
        Assert.Equal(new[] { "C0003", "C0001" }, v.Colonne(0));
        await v.Evenement("Sort", "Parution");
        Assert.Equal(new[] { "C0001", "C0003" }, v.Colonne(0));
        await v.Evenement("Sort", "Commande");
        Assert.Equal(new[] { "C0001", "C0003" }, v.Colonne(0));
    }

    [Fact]
    public async Task UneLigne_OuvreSaFiche_DansListeEtListeBat()
    {
        var v = new Navigateur();
        await v.Connecter("adv");
        await v.Get(EnSaisie);
        // In Liste the Selection argument is the order number. In ListeBat, below, it is the row
        // index, so "1" opens the second row, F0302.
        Assert.Contains("__doPostBack('Selection' ,'C0002')", v.Html);
        await v.Evenement("Selection", "C0002");
        Assert.Contains("/Fiche.aspx?numCommande=C0002", v.Url);

        await v.Get("ListeBat.aspx?statut=30 - Prête");
        Assert.Equal("F0302", v.Colonne(1)[1]);
        await v.Evenement("Selection", "1");
        Assert.EndsWith("/Fiche.aspx?numCommande=F0302", v.Url);
        Assert.Contains("BAT F0302", v.Texte);
    }

    [Fact]
    public async Task ListeBat_FiltreEtTriParLEntete()
    {
        var v = new Navigateur();
        await v.Connecter("adv");
        await v.Get("ListeBat.aspx?statut=30 - Prête");
        await v.Poster(("ctl00$Listes$filtreBox", "F03"));
        Assert.Equal(new[] { "F0301", "F0302" }, v.Colonne(1));
        var entete = Regex.Match(v.Html, @"__doPostBack\('([^']*)',''\)"">Fiche<").Groups[1].Value;
        // Two clicks on the "Fiche" header leave the rows in descending order, F0302 then F0301.
        await v.Evenement(entete, "");
        await v.Evenement(entete, "");
        Assert.Equal(new[] { "F0302", "F0301" }, v.Colonne(1));
    }

    // Chaque bouton de Site1 mène à sa page de statut, qui pose ce statut (vu dans la liste du statut)
    [Fact]
    public async Task BoutonsDeSite1_PagesDeStatut()
    {
        var v = new Navigateur();
        await v.Connecter("adv");
        // Each tuple gives the master-page button, the text box of the page it opens, an order
        // number, and the status that page sets.
        foreach (var (bouton, boite, numero, statut) in new[] {
            ("EnvoyerOFChefDeProjetButton", "numOrdreBox", "F0841", "10 - Enregistrée"),
            ("EnvoyerOFGraphisteButton", "numOrdreBox", "F0842", "20 - En production"),
            ("EnvoyerBATChefDeProjetButton", "numOrdreBox", "F0843", "30 - Prête"),
            ("EnvoyerBATClientButton", "batBox", "F0844", "40 - BAT Transmis"),
            ("TerminerCommandeButton", "batBox", "F0845", "70 - Terminée") })
        {
            await v.Get(EnSaisie);
            await v.Poster(("ctl00$" + bouton, "x"));
            Assert.Contains(statut, v.Texte);
            // Pages that use batBox submit with sendButton, the others with Button1. Refiltering
            // the status list then proves the order moved there.
            await v.Poster(("ctl00$MainContent$" + boite, numero), ("ctl00$MainContent$" + (boite == "batBox" ? "sendButton" : "Button1"), "Envoyer"));
            await v.Get("Liste.aspx?statut=" + statut);
            await v.Evenement("UpdatePanelID", "", ("ctl00$Listes$filtreBox", numero));
            Assert.Equal(new[] { numero }, v.Colonne(0));
        }
    }

    [Fact]
    public async Task Content1_EtWebForm1()
    {
        var v = new Navigateur();
        await v.Connecter("adv");
        await v.Get("Content1.aspx");
        // The text box posts itself with the "OnBlur" argument. The page then shows the number it
        // received.
        await v.Evenement("ctl00$MainContent$numOrdreBox", "OnBlur", ("ctl00$MainContent$numOrdreBox", "ORD-1001"));
        Assert.Contains("Numéro d'ordre: ORD-1001", v.Texte);
        await v.Evenement("ctl00$MainContent$batBox", "OnBlur", ("ctl00$MainContent$batBox", "BAT_F0201"));
        Assert.Contains("Fichier BAT présent dans : BAT_F0201", v.Texte);

        // The page method answer is ASP.NET's JSON wrapper, with the list under "d".
        Assert.Equal("{\"d\":[\"BOULMARTIN\"]}", await v.MethodeDePage("WebForm1.aspx", "GetCompletionList", "B"));
    }

    [Fact]
    public async Task GoToListe_OuvreLaListeDuStatut()
    {
        var v = new Navigateur();
        await v.Connecter("com1");
        await v.Get("GoToListe.aspx");
        // GoToListe opens the list for the typed status; com1 sees one FAB at status 30.
        await v.Poster(("tableBox", "30 - Prête"), ("goToListeButton", "x"));
        Assert.Contains("FAB prêts", v.Texte);
        Assert.Contains("1 ligne(s)", v.Texte);
        Assert.Equal(new[] { "F0301" }, v.Colonne(0));
    }
}

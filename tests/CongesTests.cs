/*
 * Drives the leave-request pages with a Navigateur logged in as seeded users. It covers the user's
 * own list with filter, sort and row selection, a new request built from the two calendars, and
 * editing another user's request. It also checks that a graphiste gets no controls on someone
 * else's request, and that a request can be deleted. Each check reads the rendered text, grid
 * columns or the URL left after the last redirect.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ShowListe.Tests;

[Collection("Programme")]
public class CongesTests
{
    /// <summary>
    /// Shared start for list tests: log in, then load the user's own leave list so later postbacks
    /// have its form to repost.
    /// </summary>
    static async Task<Navigateur> MesConges(string login)
    {
        var v = new Navigateur();
        await v.Connecter(login);
        await v.Get("ListeMesConges.aspx");
        return v;
    }

    // Jour du mois affiché : son argument de postback (le dernier lien de ce numéro, celui du mois et non du précédent)
    static string Jour(Navigateur v, string calendrier, int jour) =>
        Regex.Matches(v.Html, $@"__doPostBack\('{calendrier}','(\d+)'\)"" style=""[^""]*"">{jour}<").Last().Groups[1].Value;

    [Fact]
    public async Task MesConges_SeulementLesMiens_FiltreTriEtLigne()
    {
        var v = await MesConges("cdp1");
        Assert.Contains("3 ligne(s)", v.Texte);
        Assert.All(v.Colonne(0), d => Assert.Equal("CMARTIN", d));
        Assert.DoesNotContain("Déménagement", v.Texte);

        // Filtering on "Noël" leaves only request 1. The two-character "No" then shows all three
        // rows again.
        await v.Poster(("ctl00$Listes$filtreBox", "Noël"));
        Assert.Equal(new[] { "1" }, v.Colonne(1));
        await v.Poster(("ctl00$Listes$filtreBox", "No"));
        Assert.Equal(3, v.Colonne(1).Count);

        // Finds the postback target of the "Debut" header link. The first click sorts the rows as
        // 3,1,2 and the second click reverses that order to 2,1,3.
        var entete = Regex.Match(v.Html, @"__doPostBack\('([^']*)',''\)"">Debut<").Groups[1].Value;
        await v.Evenement(entete, "");
        Assert.Equal(new[] { "3", "1", "2" }, v.Colonne(1));
        await v.Evenement(entete, "");
        Assert.Equal(new[] { "2", "1", "3" }, v.Colonne(1));

        // The Selection argument is a row index in the current order. After the second sort, row 0
        // is request 2, so the page opens DemandeConges.aspx?id=2.
        await v.Evenement("Selection", "0");
        Assert.EndsWith("/DemandeConges.aspx?id=2", v.Url);
        Assert.Contains("Demande de congés pour CMARTIN", v.Texte);

        await v.Get("ListeMesConges.aspx");
        // Posting the new-request button with any value opens DemandeConges.aspx with no id, which
        // is an empty request.
        await v.Poster(("ctl00$Listes$demandeCongesBouton", "x"));
        Assert.EndsWith("/DemandeConges.aspx", v.Url);
    }

    [Fact]
    public async Task NouvelleDemande_ApparaitDansMaListe()
    {
        var v = new Navigateur();
        await v.Connecter("graph2");
        await v.Get("DemandeConges.aspx");
        // Each calendar selection is a postback, so the second one is read from the page the first
        // one returned.
        await v.Evenement("dateDebutCalendar", Jour(v, "dateDebutCalendar", 20));
        await v.Evenement("dateFinCalendar", Jour(v, "dateFinCalendar", 22));
        // The start hour is not posted, so it keeps its selected default, which is why the
        // expected row shows 0800.
        await v.Poster(("heureFinListBox", "1200"), ("commentaireTextBox", "Congés de test"), ("validerBouton", "Valider"));
        Assert.EndsWith("/ListeMesConges.aspx", v.Url);
        Assert.Contains("1 ligne(s)", v.Texte);
        Assert.Contains($"20/{DateTime.Today:MM/yyyy} 00:00:00 0800 22/{DateTime.Today:MM/yyyy} 00:00:00 1200 1-demande Congés de test", Regex.Replace(v.Texte, @"\s+", " "));
    }

    [Fact]
    public async Task Ouvrir_Modifier_Supprimer()
    {
        var v = new Navigateur();
        await v.Connecter("cdp3");
        await v.Get("DemandeConges.aspx?id=6");
        Assert.Contains("Demande de congés pour CTHOMAS", v.Texte);
        Assert.Equal("Mariage", v.Champs()["commentaireTextBox"]);
        Assert.Equal("1-demande", v.Champs()["myListBox"]);
        Assert.Equal("0800", v.Champs()["heureDebutListBox"]);

        await v.Get("DemandeConges.aspx?id=7");
        await v.Poster(("myListBox", "2-acceptée"), ("heureDebutListBox", "1400"), ("commentaireTextBox", "Formation acceptée"), ("validerBouton", "Valider"));
        Assert.EndsWith("/ListeMesConges.aspx", v.Url);
        Assert.Contains("1400", v.Texte);
        Assert.Contains("2-acceptée Formation acceptée", Regex.Replace(v.Texte, @"\s+", " "));

        // Un graphiste ne valide ni ne supprime la demande d'un autre
        var g = new Navigateur();
        // A second Navigateur has its own cookies, so this is a separate session for graph1 while
        // v stays logged in.
        await g.Connecter("graph1");
        await g.Get("DemandeConges.aspx?id=7");
        Assert.DoesNotContain("myListBox", g.Html);
        Assert.DoesNotContain("supprimerBouton", g.Html);
        Assert.DoesNotContain("validerBouton", g.Html);

        // After deleting request 13, the list no longer contains 13 but still contains request 7,
        // which was edited above.
        await v.Get("DemandeConges.aspx?id=13");
        await v.Poster(("supprimerBouton", "Supprimer"));
        Assert.EndsWith("/ListeMesConges.aspx", v.Url);
        Assert.DoesNotContain("13", v.Colonne(1));
        Assert.Contains("7", v.Colonne(1));
    }
}

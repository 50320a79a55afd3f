/*
 * Covers Temps.aspx, the time page. It checks the list, by default from one month back, and its
 * filters on business code, client code and date. It also checks that the entry form appears only
 * for some roles, that an entry is accepted only for a known third party, and that the JSON
 * suggestion methods for third parties and business codes work.
 */
using Xunit;

namespace ShowListe.Tests;

[Collection("Programme")]
public class TempsTests
{
    static async Task<Navigateur> Temps(string login)
    {
        var v = new Navigateur();
        await v.Connecter(login);
        await v.Get("Temps.aspx");
        return v;
    }

    [Fact]
    public async Task Liste_DepuisLaDate_ParAffaireEtParClient()
    {
        var v = await Temps("com1");
        // The date filter starts one month before today, so T12 is not in the list until the date
        // goes back further.
        Assert.Equal(DateTime.Today.AddMonths(-1).ToString("dd/MM/yyyy"), v.Champs()["dateFiltre"]);
        Assert.Contains("T8", v.Colonne(1));
        Assert.DoesNotContain("T12", v.Colonne(1));

        await v.Poster(("codeAffaireFiltre", "B2"));
        Assert.Contains("T8", v.Colonne(1));
        // "B2" still shows T8, while "B2026" narrows the list to T10 alone, with 08:00 in column
        // 7.
        await v.Poster(("codeAffaireFiltre", "B2026"));
        Assert.Equal(new[] { "T10" }, v.Colonne(1));
        Assert.Equal(new[] { "08:00" }, v.Colonne(7));
        await v.Poster(("codeAffaireFiltre", ""), ("codeClientFiltre", "ALPHA"));
        Assert.Equal(new[] { "T9" }, v.Colonne(1));
        // Moving the date 50 days back brings T12 into the list.
        await v.Poster(("codeClientFiltre", ""), ("dateFiltre", DateTime.Today.AddDays(-50).ToString("dd/MM/yyyy")));
        Assert.Contains("T12", v.Colonne(1));
    }

    [Fact]
    public async Task Saisie_VisibleDuGraphisteEtDuCdp_PasDuCommercial()
    {
        // A commercial gets no entry form, while the graphiste and the project manager do.
        Assert.DoesNotContain("textCodeTiers", (await Temps("com1")).Html);
        Assert.Contains("textCodeTiers", (await Temps("graph1")).Html);
        var v = await Temps("cdp2");
        Assert.Contains("textCodeTiers", v.Html);
        Assert.Contains(">Retouche photo<", v.Html);
    }

    [Fact]
    public async Task Saisie_AcceptePourUnTiersConnu_RefuseSinon()
    {
        var v = await Temps("graph2");
        Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), v.Champs()["textDate"]);
        // An unknown code is refused with an error, and the form keeps what was typed.
        await v.Poster(("textCodeTiers", "ZZZ"), ("textCodeAffaire", "A2026-002"), ("textHeureDebut", "13:00"), ("textHeureFin", "14:00"), ("boutonValider", "x"));
        Assert.Contains("L'action ne s'est pas correctement enregistrée", v.Texte);
        Assert.Equal("ZZZ", v.Champs()["textCodeTiers"]);

        // A valid entry clears the code field and adds a 13:00 to 14:15 row. Column 4 holds the
        // logged-in user's code.
        await v.Poster(("textCodeTiers", "CASINOPORT"), ("textCodeAffaire", "A2026-002"), ("textHeureDebut", "13:00"), ("textHeureFin", "14:15"), ("textQuantite", "1"), ("dropTypeOperation", "1"), ("boutonValider", "x"));
        Assert.DoesNotContain("L'action ne s'est pas", v.Texte);
        Assert.Equal("", v.Champs()["textCodeTiers"]);
        Assert.Contains("13:00 14:15", System.Text.RegularExpressions.Regex.Replace(v.Texte, @"\s+", " "));
        Assert.Contains("GROUX", v.Colonne(4));
    }

    [Fact]
    public async Task Suggestions_DesTiersEtDesAffaires()
    {
        var v = await Temps("cdp1");
        Assert.Equal("{\"d\":[\"ABC\",\"AGENCEAZUR\",\"ALPHA\"]}", await v.MethodeDePage("Temps.aspx", "GetCompletionListtextCodeTiers", "A"));
        // The lower-case "ca" still returns the upper-case code. The lists come back sorted.
        Assert.Equal("{\"d\":[\"CASINOPORT\"]}", await v.MethodeDePage("Temps.aspx", "GetCompletionListtextCodeTiers", "ca"));
        Assert.Equal("{\"d\":[\"A2026-001\",\"A2026-002\",\"A2026-003\"]}", await v.MethodeDePage("Temps.aspx", "GetCompletionListtextCodeAffaire", "A2026"));
    }
}

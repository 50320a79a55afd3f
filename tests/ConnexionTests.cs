/*
 * Checks session gating, login and logout. Without a session, SaisieOF and SaisieCommande send the
 * visitor to Connection.aspx, while Liste.aspx ends on NotConnected.html. Wrong and empty
 * credentials both show the refusal message. Two roles reach the menu and SaisieOF, and after
 * logout the pages send to Connection.aspx again.
 */
using Xunit;

namespace ShowListe.Tests;

[Collection("Programme")]
public class ConnexionTests
{
    [Fact]
    public async Task SansSession_LesPagesEnvoientAConnection()
    {
        var v = new Navigateur();
        foreach (var page in new[] { "SaisieOF.aspx", "SaisieCommande.aspx" })
        {
            await v.Get(page);
            Assert.EndsWith("/Connection.aspx", v.Url);
        }
        await v.Get("Liste.aspx?statut=20 - En production");
        Assert.EndsWith("/NotConnected.html", v.Url);
    }

    [Fact]
    public async Task Connexion_RefuseUnMauvaisMotDePasse_OuvreLeMenuSinon()
    {
        var v = new Navigateur();
        await v.Connecter("cdp1", "faux");
        Assert.EndsWith("/Connection.aspx", v.Url);
        Assert.Contains("Connexion refusée", v.Texte);
        // This reuses the Navigateur still on Connection.aspx after the refusal, so the empty
        // login is posted from that same form.
        await v.Connecter("", "");
        Assert.Contains("Connexion refusée", v.Texte);

        foreach (var login in new[] { "cdp1", "com1" })
        {
            v = new Navigateur();
            await v.Connecter(login);
            Assert.EndsWith("/Menu.aspx", v.Url);
            await v.Get("SaisieOF.aspx");
            Assert.EndsWith("/SaisieOF.aspx", v.Url);
            Assert.Contains("Saisie OF", v.Texte);
        }
    }

    [Fact]
    public async Task Deconnexion_VideLaSession()
    {
        var v = new Navigateur();
        await v.Connecter("com2");
        await v.Get("SaisieCommande.aspx");
        // Logout is a postback on the master page control, hence the ctl00$ prefix.
        await v.Evenement("ctl00$deconnexionButton", "");
        Assert.EndsWith("/Connection.aspx", v.Url);
        await v.Get("SaisieCommande.aspx");
        Assert.EndsWith("/Connection.aspx", v.Url);
    }
}

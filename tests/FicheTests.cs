/*
 * Exercises Fiche.aspx along the order workflow: opening a sheet by number or guid, each role's
 * step, manual status change and document upload. A step is posted through the nextButton
 * postback. Its effect is read back from the "Statut" line or a date line on the reloaded sheet,
 * from alert scripts in the HTML, and from the mail line Programme.MailEnvoye finds in the ERP
 * log.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ShowListe.Tests;

[Collection("Programme")]
public class FicheTests
{
    /// <summary>
    /// Minimal bytes that begin with a PDF header. This is enough for the uploads and for the later
    /// check that the served file starts with %PDF.
    /// </summary>
    static readonly byte[] Pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");

    static async Task<Navigateur> Fiche(string login, string numero)
    {
        var v = new Navigateur();
        await v.Connecter(login);
        await v.Get("Fiche.aspx?numCommande=" + numero);
        return v;
    }

    // Le bouton de l'étape suivante poste __doPostBack('nextButton', statut)
    static Task<string> Suivant(Navigateur v, params (string, string)[] valeurs)
    {
        // Fails here if the step button is not rendered for this role and status, instead of
        // posting an event the page would ignore.
        Assert.Contains("__doPostBack('nextButton'", v.Html);
        return v.Evenement("nextButton", "", valeurs);
    }

    /// <summary>
    /// Captures the text after "nom:" up to the end of the line, trimmed of spaces and tabs. Texte
    /// turns tags into spaces, so "Statut:" followed by its cell yields "50 - Validée annonceur". A
    /// missing label yields "".
    /// </summary>
    static string Champ(Navigateur v, string nom) => Regex.Match(v.Texte, nom + @":[ \t]*([^\r\n]*?)[ \t]*(\r|\n|$)").Groups[1].Value;

    [Fact]
    public async Task Ouverture_ParNumeroParGuid_EtInconnue()
    {
        var v = await Fiche("com1", "F0501");
        Assert.Contains("BAT F0501, Ordre ORD-20501", v.Texte);
        Assert.Equal("50 - Validée annonceur", Champ(v, "Statut"));
        Assert.Contains("Encart 1/4 de page quadri", v.Texte);
        Assert.Contains("Note de F0501", v.Html);
        // A commercial gets no step button on a sheet at status 50.
        Assert.DoesNotContain("nextButton", v.Html);

        await v.Get("Fiche.aspx?guid=6f1c2d3e-0000-4000-8000-000000000001");
        Assert.Contains("Commande C0001, Ordre ORD-1001", v.Texte);

        // An unknown number ends on NotFound.html.
        await v.Get("Fiche.aspx?numCommande=C9999");
        Assert.EndsWith("/NotFound.html", v.Url);
    }

    [Fact]
    public async Task Adv_EnSaisie_EnvoieAuChefDeProjet_CreeLaFab()
    {
        var v = await Fiche("adv", "C0801");
        Assert.Contains("Envoyer au chef de projet", v.Html);
        await Suivant(v);
        // The ADV step returns to the status 00 list, and C0801 no longer appears in it.
        Assert.Contains("/Liste.aspx?statut=00", v.Url);
        Assert.DoesNotContain(">C0801<", v.Html);
        Assert.True(Programme.MailEnvoye("DMT10", "C0801"));

        await v.Get("Liste.aspx?statut=10 - Enregistrée");
        // The new FAB is found by filtering the status 10 list on its order number. Assert.Single
        // fails unless exactly one row matches.
        await v.Evenement("UpdatePanelID", "", ("ctl00$Listes$filtreBox", "ORD-T801"));
        var fab = Assert.Single(v.Colonne(0));
        Assert.StartsWith("F", fab);
        await v.Get("Fiche.aspx?numCommande=" + fab);
        Assert.Equal("C0801", Champ(v, "PieceOrigine"));
        Assert.Equal("10 - Enregistrée", Champ(v, "Statut"));
    }

    [Fact]
    public async Task Cdp_Enregistree_EnvoieALaProdAvecLeGraphiste()
    {
        var v = await Fiche("cdp3", "F0810");
        Assert.Contains(">Gina Roux<", v.Html);
        await Suivant(v);
        // With no graphiste chosen, the step only raises an alert. Reloading confirms the status
        // stayed at 10.
        Assert.Contains("alert('Aucun graphiste sélectionné')", v.Html);
        await v.Get("Fiche.aspx?numCommande=F0810");
        Assert.Equal("10 - Enregistrée", Champ(v, "Statut"));
        // The graphiste is posted together with the step, moving the sheet to 20 and recording
        // that graphiste.
        await Suivant(v, ("chooseGraphistListBox", "GROUX"));
        Assert.Equal("20 - En production", Champ(v, "Statut"));
        Assert.Equal("GROUX", Champ(v, "Graphiste"));
        Assert.True(Programme.MailEnvoye("DMT20", "F0810"));
    }

    [Fact]
    public async Task Graphiste_EnProduction_SansBatRefuse_AvecBatEnvoieAuCdp()
    {
        var v = await Fiche("graph1", "F0821");
        await Suivant(v);
        // F0821 has no BAT file because Programme deletes the PDFs at start, so the step is
        // refused and the status stays at 20.
        Assert.Contains("alert('BAT INTROUVABLE DANS LE DOSSIER')", v.Html);
        Assert.Equal("20 - En production", Champ(v, "Statut"));

        v = await Fiche("graph1", "F0820");
        // Uploading through apercuBATBouton saves the file as BAT_F0820.pdf. The preview iframe
        // points at it with a backslash path and zoom 33.
        await v.Poster(("uploadBAT", "bat.pdf", Pdf), ("apercuBATBouton", "Envoyer le BAT"));
        Assert.Contains(@"src=""BAT\BAT_F0820.pdf#zoom=33""", v.Html);
        await v.Evenement("ouvrirPDF", "");
        Assert.Contains("window.open('BAT/BAT_F0820.pdf','_blank');", v.Html);
        await Suivant(v);
        Assert.Equal("30 - Prête", Champ(v, "Statut"));
        // The ready step stamps today's date in DateValideGraphiste, and the saved PDF is then
        // served under BAT/.
        Assert.StartsWith(DateTime.Today.ToString("dd/MM/yyyy"), Champ(v, "DateValideGraphiste"));
        Assert.True(Programme.MailEnvoye("DMT30", "F0820"));
        await v.Get("BAT/BAT_F0820.pdf");
        Assert.StartsWith("%PDF", v.Html);
    }

    [Fact]
    public async Task Cdp_Prete_Validee_Commentee()
    {
        // Un commercial, qui ne voit pas l'étape, ne peut pas la poster
        var v = await Fiche("com1", "F0830");
        await v.Evenement("nextButton", "");
        Assert.Equal("30 - Prête", Champ(v, "Statut"));

        v = await Fiche("cdp3", "F0830");
        Assert.Contains("Envoyer à l'annonceur", v.Html);
        // The project-manager step on a ready sheet moves it to 40, stamps DateEnvoyeClient and
        // sends mail DMT40.
        await Suivant(v);
        Assert.Contains("alert('Le document a été envoyé avec succés');", v.Html);
        Assert.Equal("40 - BAT Transmis", Champ(v, "Statut"));
        Assert.StartsWith(DateTime.Today.ToString("dd/MM/yyyy"), Champ(v, "DateEnvoyeClient"));
        Assert.True(Programme.MailEnvoye("DMT40", "F0830"));

        v = await Fiche("cdp3", "F0850");
        Assert.Contains("Terminer la commande", v.Html);
        // On F0850 the same button finishes the order (70) and stamps DateValideCDP. On F0860 it
        // sends the order back to production (20).
        await Suivant(v);
        Assert.Equal("70 - Terminée", Champ(v, "Statut"));
        Assert.StartsWith(DateTime.Today.ToString("dd/MM/yyyy"), Champ(v, "DateValideCDP"));

        v = await Fiche("cdp3", "F0860");
        Assert.Contains("Réenvoyer à la prod", v.Html);
        await Suivant(v);
        Assert.Equal("20 - En production", Champ(v, "Statut"));
    }

    [Fact]
    public async Task ChangementManuelDuStatut()
    {
        var v = await Fiche("adv", "F0870");
        // Changing the status without a selection only raises an alert. With a value selected, the
        // status is replaced directly.
        await v.Poster(("changeStatutBouton", "Changer le statut"));
        Assert.Contains("alert('Aucun statut sélectionné')", v.Html);
        await v.Poster(("myListBox", "99 - Annulée"), ("changeStatutBouton", "Changer le statut"));
        Assert.Contains("alert('Le document a été envoyé avec succés');", v.Html);
        Assert.Equal("99 - Annulée", Champ(v, "Statut"));
        v = await Fiche("graph1", "F0870");
        // A graphiste does not get the manual status control.
        Assert.DoesNotContain("changeStatutBouton", v.Html);
    }

    [Fact]
    public async Task Commercial_AjouteUnDocument_EtSansFichier()
    {
        var v = await Fiche("com1", "C0802");
        // Posting without a file only alerts. With a file, the document is saved as C0802_0.pdf,
        // opened in a new window, and shown in the preview after reload.
        await v.Poster(("fileUploadButton", "Ajouter le document"));
        Assert.Contains("alert('Aucun fichier sélectionné')", v.Html);
        await v.Poster(("fileUpload", "doc.pdf", Pdf), ("fileUploadButton", "Ajouter le document"));
        Assert.Contains("window.open('BAT/C0802_0.pdf','_blank');", v.Html);
        await v.Get("Fiche.aspx?numCommande=C0802");
        Assert.Contains(@"src=""BAT\C0802_0.pdf#zoom=33""", v.Html);

        // Sur une FAB, le document va à sa commande d'origine, sous le nom que la fiche liste
        v = await Fiche("adv", "F0846");
        await v.Poster(("fileUpload", "doc.pdf", Pdf), ("fileUploadButton", "Ajouter le document"));
        await v.Get("Fiche.aspx?numCommande=F0846");
        Assert.Contains(@"src=""BAT\C0846_0.pdf#zoom=33""", v.Html);
    }
}

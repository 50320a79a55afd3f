/*
 * Test harness for the Programme collection. xUnit creates one Programme for all classes in the
 * collection, so the application starts once before their tests and is killed after them.
 * Navigateur acts as a browser on the fixed local address. It keeps cookies and reposts the last
 * page's hidden fields and control values, so postbacks carry the view state. Poster and Evenement
 * build their form from the last Html and Url, so a Get or Connecter must come first.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ShowListe.Tests;

// Démarre le programme une fois par ./start.sh (ERP stand-in, Mono, nginx) et attend qu'il réponde
public class Programme : IAsyncLifetime
{
    /// <summary>
    /// Computed once on first use of the type, and used for the BAT folder, the start script and
    /// the ERP log.
    /// </summary>
    public static readonly string Racine = TrouverRacine();
    Process processus;

    /// <summary>
    /// Climbs from the test binary's folder until it finds start.sh. If no parent has it, dossier
    /// becomes null and the loop throws.
    /// </summary>
    static string TrouverRacine()
    {
        var dossier = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dossier.FullName, "start.sh"))) dossier = dossier.Parent;
        return dossier.FullName;
    }

    public async Task InitializeAsync()
    {
        // Removes PDFs left by earlier runs, so checks like the missing BAT for F0821 start from
        // an empty folder.
        foreach (var pdf in Directory.GetFiles(Path.Combine(Racine, "src", "BAT"), "*.pdf")) File.Delete(pdf);
        // Redirected output must be read, or the child can block once the pipe buffer fills. The
        // handlers below simply discard each line.
        processus = Process.Start(new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = Racine, RedirectStandardOutput = true, RedirectStandardError = true });
        processus.OutputDataReceived += (s, e) => { };
        processus.ErrorDataReceived += (s, e) => { };
        processus.BeginOutputReadLine();
        processus.BeginErrorReadLine();
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        // Polls Connection.aspx once a second for up to five minutes. A refused connection throws
        // HttpRequestException and is ignored, and a non-success status keeps polling.
        for (var fin = DateTime.Now.AddMinutes(5); DateTime.Now < fin; await Task.Delay(1000))
        {
            // Fails at once if the script exits, instead of waiting out the five minutes.
            Assert.False(processus.HasExited, "start.sh s'est arrêté");
            try { if ((await client.GetAsync(Navigateur.Base + "Connection.aspx")).IsSuccessStatusCode) return; }
            catch (HttpRequestException) { }
        }
        throw new TimeoutException("Le programme ne répond pas");
    }

    public Task DisposeAsync()
    {
        // Kill(true) also kills the processes the script started, not just bash.
        processus.Kill(true);
        processus.WaitForExit();
        return Task.CompletedTask;
    }

    // Mails notés par le stand-in de l'ERP
    public static bool MailEnvoye(string modele, string numero) =>
        File.ReadAllText(Path.Combine(Racine, "run", "erp.log")).Contains($"mail {modele} envoyé pour {numero}");
}

/// <summary>
/// Binds the Programme fixture to every test class marked [Collection("Programme")].
/// </summary>
[CollectionDefinition("Programme")]
public class ProgrammeCollection : ICollectionFixture<Programme> { }

// Un visiteur : cookies de session, pages lues, formulaires Web Forms postés (champs cachés et valeurs des contrôles)
public class Navigateur
{
    public const string Base = "http://127.0.0.1:8080/";
    /// <summary>
    /// Each Navigateur has its own cookie container, so each instance is a separate session.
    /// </summary>
    readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Base), Timeout = TimeSpan.FromMinutes(3) };
    public string Html, Url;

    /// <summary>
    /// Scripts are removed first so their text does not appear. Each tag becomes a space, which
    /// keeps adjacent cell values apart.
    /// </summary>
    public string Texte => WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(Html, "<script.*?</script>", "", RegexOptions.Singleline), "<[^>]+>", " "));

    async Task<string> Lire(HttpResponseMessage r)
    {
        // HttpClient follows redirects, so Url is the final address, which is what the tests
        // compare with EndsWith.
        Url = r.RequestMessage.RequestUri.ToString();
        Html = WebUtility.HtmlDecode(await r.Content.ReadAsStringAsync());
        // The assertion comes after Html is stored, so the failure message can include the page
        // text.
        Assert.True(r.IsSuccessStatusCode, $"{(int)r.StatusCode} {Url}\n{Texte}");
        return Html;
    }

    public async Task<string> Get(string url) => await Lire(await client.GetAsync(url));

    /// <summary>
    /// Without an explicit password, the login followed by "!" is used.
    /// </summary>
    public async Task<string> Connecter(string login, string motDePasse = null)
    {
        await Get("Connection.aspx");
        return await Poster(("loginBox", login), ("passwordBox", motDePasse ?? login + "!"), ("connexionBouton", "Se connecter"));
    }

    /// <summary>
    /// The event fields are appended after the caller's values, so Poster writes them last and they
    /// override any value of the same name.
    /// </summary>
    public Task<string> Evenement(string cible, string argument, params (string, string)[] valeurs) =>
        Poster(valeurs.Append(("__EVENTTARGET", cible)).Append(("__EVENTARGUMENT", argument)).ToArray());

    /// <summary>
    /// Collects what a browser would post by default. Inputs of type hidden, text or password, or
    /// with no type, are collected; submit buttons are left out, so only the clicked button comes
    /// from valeurs. A select without an option marked selected="selected" before its value is left
    /// out.
    /// </summary>
    public Dictionary<string, string> Champs()
    {
        var champs = new Dictionary<string, string>();
        string Attribut(string balise, string nom) => Regex.Match(balise, $@"\b{nom}=""([^""]*)""").Groups[1].Value;
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            if (Regex.IsMatch(Attribut(m.Value, "type"), "^(hidden|text|password|)$") && Attribut(m.Value, "name") != "")
                champs[Attribut(m.Value, "name")] = Attribut(m.Value, "value");
        foreach (Match m in Regex.Matches(Html, @"<textarea[^>]*name=""([^""]*)""[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            champs[m.Groups[1].Value] = m.Groups[2].Value.TrimStart('\r', '\n');
        foreach (Match m in Regex.Matches(Html, @"<select[^>]*name=""([^""]*)""[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var choisi = Regex.Match(m.Groups[2].Value, @"<option[^>]*selected=""selected""[^>]*value=""([^""]*)""");
            if (choisi.Success) champs[m.Groups[1].Value] = choisi.Groups[1].Value;
        }
        return champs;
    }

    // Poste le formulaire de la page : ses champs, remplacés ou complétés par valeurs, et un fichier éventuel
    public async Task<string> Poster(params (string, string)[] valeurs) => await Poster(null, valeurs);

    public async Task<string> Poster((string Nom, string Fichier, byte[] Octets)? fichier, params (string Nom, string Valeur)[] valeurs)
    {
        var champs = Champs();
        foreach (var (nom, valeur) in valeurs) champs[nom] = valeur;
        // The form action is resolved against the current Url, so a relative action posts back to
        // the same page.
        var action = new Uri(new Uri(Url), Regex.Match(Html, @"<form[^>]*action=""([^""]*)""").Groups[1].Value);
        HttpContent corps = new FormUrlEncodedContent(champs);
        // With a file the body switches to multipart: every field becomes a string part and the
        // file is added as an application/pdf part.
        if (fichier != null)
        {
            var multi = new MultipartFormDataContent();
            foreach (var (nom, valeur) in champs) multi.Add(new StringContent(valeur, Encoding.UTF8), nom);
            var contenu = new ByteArrayContent(fichier.Value.Octets);
            contenu.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
            multi.Add(contenu, fichier.Value.Nom, fichier.Value.Fichier);
            corps = multi;
        }
        return await Lire(await client.PostAsync(action, corps));
    }

    // Appel d'une méthode de page ([WebMethod]) comme le fait le script de suggestions
    public async Task<string> MethodeDePage(string page, string methode, string terme)
    {
        // The JSON body is built by string formatting, so the term is not escaped.
        var r = await client.PostAsync($"{page}/{methode}", new StringContent($"{{\"term\":\"{terme}\"}}", Encoding.UTF8, "application/json"));
        Assert.True(r.IsSuccessStatusCode);
        return await r.Content.ReadAsStringAsync();
    }

    // Valeurs d'une colonne de la grille (cellules de la colonne index, lignes de données)
    public List<string> Colonne(int index, string grille = "myDataGrid") =>
        Regex.Matches(Regex.Match(Html, $@"id=""[^""]*{grille}"".*?</table>", RegexOptions.Singleline).Value, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline)
            .Skip(1).Select(tr => Regex.Matches(tr.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline)[index].Groups[1].Value.Trim()).ToList();
}

// Stand-in de l'ERP de ShowListe : sa base SQL Server (écouteur TDS, voir Tds.cs) et son API web
// (HTTP, corps de formulaire, réponses XML), servies au-dessus d'un seul jeu de données en mémoire
// chargé au démarrage depuis seed.json. Ports : ERP_TDS_PORT (1433) et ERP_HTTP_PORT (8081).
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Erp;

Donnees.Charger(Path.Combine(AppContext.BaseDirectory, "seed.json"));
int portTds = int.Parse(Environment.GetEnvironmentVariable("ERP_TDS_PORT") ?? "1433");
int portHttp = int.Parse(Environment.GetEnvironmentVariable("ERP_HTTP_PORT") ?? "8081");
new Thread(() => Tds.Ecouter(portTds)) { IsBackground = true }.Start();

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls($"http://127.0.0.1:{portHttp}");
var app = builder.Build();

// Chaque appel de l'API : POST de champs de formulaire, réponse texte (XML)
void Api(string chemin, Func<IFormCollection, string> traiter) =>
    app.MapPost(chemin, async (HttpRequest req) =>
    {
        var champs = await req.ReadFormAsync();
        lock (Donnees.Verrou) return Results.Text(traiter(champs), "text/xml; charset=utf-8");
    });

Api("/api/action/getActions", f => Donnees.GetActions(f["rubriques"], f["filtre"], f));
Api("/api/automate/getEnum", f => new XElement("result", Donnees.Seed.Enums.GetValueOrDefault(f["enum"].ToString(), new())
    .Select(e => new XElement("item", new XElement("valeur", e[0]), new XElement("Libellé", e[1])))).ToString());
Api("/api/action/addActions", f => Donnees.AddActions(f["xml"]));
Api("/api/action/deleteAction", f => Donnees.Actions.RemoveAll(a => a["TIAID"].ToString() == f["idAction"]) > 0
    ? $"Action {f["idAction"]} supprimée" : $"Action {f["idAction"]} introuvable");
Api("/api/utilisateur/getGraphistes", f => new XElement("output", Donnees.Seed.Utilisateurs.Where(u => u.Role == "Graphiste")
    .Select(u => new XElement("utilisateur", new XElement("Code", u.TirCode), new XElement("Utilisateur", u.Nom)))).ToString());
Api("/api/document/setGraphiste", f => Donnees.Modifier(f["numero"], d => d.Graphiste = f["graphiste"]));
Api("/api/document/setDate", f => Donnees.Modifier(f["numero"], d =>
{
    var date = DateTime.Parse(f["date"], CultureInfo.InvariantCulture);
    switch (f["rubrique"].ToString())
    {
        case "DateValideGraphiste": d.DateValideGraphiste = date; break;
        case "DateEnvoyeClient": d.DateEnvoyeClient = date; break;
        case "DateValideCDP": d.DateValideCDP = date; break;
        default: throw new ArgumentException("Rubrique inconnue : " + f["rubrique"]);
    }
}));
Api("/api/mail/send", f =>
{
    var doc = Donnees.Document(f["numero"]);
    if (doc == null) return "Document introuvable : " + f["numero"];
    Donnees.Mails.Add((f["modele"], doc.Commande));
    Console.WriteLine($"ERP : mail {f["modele"]} envoyé pour {doc.Commande}");
    return $"Mail {f["modele"]} envoyé";
});
Api("/api/swapi/transfo_ensaisie_bats", f => Donnees.Transformer(int.Parse(f["id"])));

Console.WriteLine($"ERP : API web sur 127.0.0.1:{portHttp}");
app.Run();

namespace Erp
{
    public class Utilisateur { public string Login, Password, Role, TirCode, Nom; public int TirId, TirIdRep; }
    public class Tiers { public string Code, Societe; }
    public class Ligne { public int Numero, Quantite; public string Article, Designation; }

    public class Document
    {
        public int ID, Cdp, Rep;
        public string Guid, Commande, Ordre, Statut, PieceOrigine, Parution, Annonceur, BAT, Graphiste, Note;
        public DateTime? DateValideGraphiste, DateEnvoyeClient, DateValideCDP;
        public List<Ligne> Lignes = new();
        public bool EstFab => Commande.StartsWith("F");
    }

    public class Seed
    {
        public List<Utilisateur> Utilisateurs;
        public List<Tiers> Tiers;
        public List<string> Affaires;
        public List<Document> Documents;
        public List<Dictionary<string, JsonElement>> Actions;
        public Dictionary<string, List<string[]>> Enums;
    }

    public static class Donnees
    {
        public static readonly object Verrou = new();
        public static Seed Seed;
        public static List<Dictionary<string, object>> Actions = new();
        public static List<(string Modele, string Numero)> Mails = new();
        static readonly CultureInfo Fr = new("fr-FR");

        public static void Charger(string fichier)
        {
            Seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(fichier), new JsonSerializerOptions { IncludeFields = true });
            foreach (var a in Seed.Actions)
            {
                var action = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var (cle, v) in a)
                    // les dates du jeu de départ sont des décalages en jours depuis aujourd'hui
                    action[cle] = cle.StartsWith("TIADATE") ? DateTime.Today.AddDays(v.GetInt32())
                                : v.ValueKind == JsonValueKind.Number ? v.GetInt32() : v.GetString();
                Actions.Add(action);
            }
        }

        public static Document Document(string numero) => Seed.Documents.FirstOrDefault(d => d.Commande == numero);

        public static string Modifier(string numero, Action<Document> modification)
        {
            var doc = Document(numero);
            if (doc == null) return "Document introuvable : " + numero;
            try { modification(doc); }
            catch (Exception e) { return e.Message; }
            return "Document " + numero + " modifié";
        }

        // La commande en saisie devient sa fiche de fabrication F...
        public static string Transformer(int id)
        {
            var cde = Seed.Documents.FirstOrDefault(d => d.ID == id && !d.EstFab);
            if (cde == null) return "Commande introuvable : " + id;
            int n = Seed.Documents.Max(d => d.ID) + 1;
            string numero = "F" + n.ToString("0000");
            Seed.Documents.Add(new Document
            {
                ID = n, Guid = System.Guid.NewGuid().ToString(), Commande = numero, Ordre = cde.Ordre, Statut = "10 - Enregistrée",
                PieceOrigine = cde.Commande, Parution = cde.Parution, Annonceur = cde.Annonceur, BAT = "BAT_" + numero,
                Graphiste = cde.Graphiste, Note = cde.Note, Cdp = cde.Cdp, Rep = cde.Rep,
                Lignes = cde.Lignes.Select(l => new Ligne { Numero = l.Numero, Article = l.Article, Designation = l.Designation, Quantite = l.Quantite }).ToList()
            });
            return numero;
        }

        //---------------------------------------- procédures stockées
        public static Reponse Procedure(string nom, Dictionary<string, object> p)
        {
            string Texte(string cle) => p.TryGetValue(cle, out var v) ? v?.ToString() : null;
            var rep = new Reponse();
            switch (nom.ToLowerInvariant())
            {
                case "ex_zs_utilisateur_login":
                    var u = Seed.Utilisateurs.Where(x => x.Login == Texte("login") && x.Password == Texte("password"));
                    rep.Jeu = Jeu(new[] { ("role", typeof(string)), ("tirid", typeof(int)), ("tiridRep", typeof(int)), ("tircode", typeof(string)) },
                        u.Select(x => new object[] { x.Role, x.TirId, x.TirIdRep, x.TirCode }));
                    rep.Sorties["isConnected"] = u.Any() ? 1 : 0;
                    break;
                case "ex_zs_ixmerel_demat_commandes_get":
                case "ex_zs_ixmerel_demat_bats_liste_get":
                    bool fab = nom.ToLowerInvariant().Contains("bats");
                    var docs = Seed.Documents.Where(d => d.EstFab == fab && d.Statut == Texte("statut")
                        && (!p.ContainsKey("cdpId") || d.Cdp == Convert.ToInt32(p["cdpId"]))
                        && (!p.ContainsKey("repId") || d.Rep == Convert.ToInt32(p["repId"])));
                    rep.Jeu = FiltrerTrier(Jeu(new[] { ("Commande", typeof(string)), ("Ordre", typeof(string)), ("Parution", typeof(string)), ("Annonceur", typeof(string)), ("Graphiste", typeof(string)) },
                        docs.Select(d => new object[] { d.Commande, d.Ordre, d.Parution, d.Annonceur, d.Graphiste })), p);
                    break;
                case "ex_zs_ixmerel_demat_bats_get":
                    rep.Jeu = FiltrerTrier(Jeu(new[] { ("Ordre", typeof(string)), ("Fiche", typeof(string)), ("BAT", typeof(string)), ("Parution", typeof(string)), ("Annonceur", typeof(string)) },
                        Seed.Documents.Where(d => d.EstFab && d.Statut == Texte("statut")).Select(d => new object[] { d.Ordre, d.Commande, d.BAT, d.Parution, d.Annonceur })), p);
                    break;
                case "ex_zs_ixmerel_demat_commande_get":
                    rep.Jeu = Jeu(new[] { ("ID", typeof(int)), ("Commande", typeof(string)), ("numero Ordre", typeof(string)), ("numero Commande", typeof(string)), ("Statut", typeof(string)),
                        ("PieceOrigine", typeof(string)), ("Parution", typeof(string)), ("Annonceur", typeof(string)), ("BAT", typeof(string)), ("Graphiste", typeof(string)),
                        ("DateValideGraphiste", typeof(DateTime)), ("DateEnvoyeClient", typeof(DateTime)), ("DateValideCDP", typeof(DateTime)), ("Note", typeof(string)) },
                        Seed.Documents.Where(d => p.ContainsKey("numCommande") ? d.Commande == Texte("numCommande") : d.Guid == Texte("guid"))
                        .Select(d => new object[] { d.ID, d.Commande, d.Ordre, d.Commande, d.Statut, d.PieceOrigine, d.Parution, d.Annonceur, d.BAT, d.Graphiste,
                            d.DateValideGraphiste, d.DateEnvoyeClient, d.DateValideCDP, d.Note }));
                    break;
                case "ex_zs_ixmerel_demat_bat_getlignes":
                    rep.Jeu = Jeu(new[] { ("Ligne", typeof(int)), ("Article", typeof(string)), ("Designation", typeof(string)), ("Quantite", typeof(int)) },
                        (Document(Texte("numBat"))?.Lignes ?? new()).Select(l => new object[] { l.Numero, l.Article, l.Designation, l.Quantite }));
                    break;
                case "ex_zs_ixmerel_demat_commande_set_statut":
                    foreach (var d in Seed.Documents.Where(d => d.Commande == Texte("numCommande")))
                    {
                        d.Statut = Texte("statut");
                        rep.NbLignes++;
                    }
                    break;
                case "ex_zs_ixmerel_conges_get":
                    rep.Jeu = FiltrerTrier(Jeu(new[] { ("Demandeur", typeof(string)), ("idAction", typeof(int)), ("Debut", typeof(DateTime)), ("HeureDebut", typeof(string)),
                        ("Fin", typeof(DateTime)), ("HeureFin", typeof(string)), ("Resultat", typeof(string)), ("Commentaire", typeof(string)) },
                        Actions.Where(a => Equals(a["TIATYPE"], "CG") && Equals(a["INTERVENANT"], Texte("codeIntervenant")))
                        .Select(a => new[] { "INTERVENANT", "TIAID", "TIADATEDEBUT", "TIATIMEDEBUT", "TIADATEFIN", "TIATIMEFIN", "TIARESULTAT", "TIADESCRIPTION" }.Select(k => a.GetValueOrDefault(k)).ToArray())), p);
                    break;
                case "ex_zs_ixmerel_conge_set":
                    foreach (var a in Actions.Where(a => a["TIAID"].ToString() == Texte("idAction")))
                    {
                        foreach (var cle in new[] { "TIADATEDEBUT", "TIATIMEDEBUT", "TIADATEFIN", "TIATIMEFIN", "TIARESULTAT", "TIADESCRIPTION", "TIASTATUS" })
                            if (p.ContainsKey(cle)) a[cle] = p[cle];
                        rep.NbLignes++;
                    }
                    break;
                default:
                    throw new ErreurSql(2812, $"Could not find stored procedure '{nom}'.");
            }
            return rep;
        }

        static Resultat Jeu(IEnumerable<(string, Type)> colonnes, IEnumerable<object[]> lignes) =>
            new Resultat { Colonnes = colonnes.ToList(), Lignes = lignes.ToList() };

        // filtre (%texte%) sur toutes les colonnes, tri par trirubrique ([Colonne]) et trisens
        static Resultat FiltrerTrier(Resultat r, Dictionary<string, object> p)
        {
            if (p.TryGetValue("filtre", out var f) && f != null)
                r.Lignes = r.Lignes.Where(l => l.Any(v => v != null && Like(Afficher(v), f.ToString()))).ToList();
            if (p.TryGetValue("trirubrique", out var t) && t != null)
            {
                string colonne = t.ToString().Trim('[', ']');
                int i = r.Colonnes.FindIndex(c => c.Nom.Equals(colonne, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new ErreurSql(207, $"Invalid column name '{colonne}'.");
                var tri = r.Lignes.OrderBy(l => l[i], Comparer<object>.Create(Comparer));
                r.Lignes = (p.GetValueOrDefault("trisens")?.ToString() == "desc" ? tri.Reverse() : tri).ToList();
            }
            return r;
        }

        static int Comparer(object a, object b) =>
            a == null ? (b == null ? 0 : -1) : b == null ? 1
            : a is string sa ? string.Compare(sa, (string)b, StringComparison.OrdinalIgnoreCase) : ((IComparable)a).CompareTo(b);

        static string Afficher(object v) => v is DateTime d ? d.ToString("dd/MM/yyyy", Fr) : v.ToString();

        // LIKE de SQL Server (insensible à la casse) : % et _
        public static bool Like(string valeur, string motif) =>
            Regex.IsMatch(valeur, "^" + Regex.Escape(motif).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        //---------------------------------------- SELECT colonne FROM table WHERE colonne LIKE expression
        public static Resultat Select(string texte, Dictionary<string, object> parametres)
        {
            // Only one statement shape is accepted: a single SELECT of one column from TIERS or
            // AFFAIRES, filtered by one LIKE whose right side joins quoted literals and
            // @parameters with +. Any other T-SQL, which SQL Server would run, ends here as error
            // 102, 207 or 208.
            var m = Regex.Match(texte, @"^\s*SELECT\s+(\w+)\s+FROM\s+(\w+)\s+WHERE\s+(\w+)\s+LIKE\s+(.+?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) throw new ErreurSql(102, "Incorrect syntax near '" + texte.Trim() + "'.");
            List<Dictionary<string, string>> table = m.Groups[2].Value.ToUpperInvariant() switch
            {
                "TIERS" => Seed.Tiers.Select(t => new Dictionary<string, string> { ["TIRCODE"] = t.Code, ["TIRSOCIETE"] = t.Societe }).ToList(),
                "AFFAIRES" => Seed.Affaires.Select(a => new Dictionary<string, string> { ["AFFCODE"] = a }).ToList(),
                _ => throw new ErreurSql(208, $"Invalid object name '{m.Groups[2].Value}'.")
            };
            string colonne = m.Groups[1].Value.ToUpperInvariant(), critere = m.Groups[3].Value.ToUpperInvariant();
            foreach (var c in new[] { colonne, critere })
                if (!table[0].ContainsKey(c)) throw new ErreurSql(207, $"Invalid column name '{c}'.");
            string motif = "";
            foreach (Match terme in Regex.Matches(m.Groups[4].Value, @"'((?:[^']|'')*)'|@(\w+)|(\S)"))
            {
                if (terme.Groups[1].Success) motif += terme.Groups[1].Value.Replace("''", "'");
                else if (terme.Groups[2].Success) motif += parametres.TryGetValue(terme.Groups[2].Value, out var v) ? v : throw new ErreurSql(137, $"Must declare the scalar variable \"@{terme.Groups[2].Value}\".");
                else if (terme.Value != "+") throw new ErreurSql(102, $"Incorrect syntax near '{terme.Value}'.");
            }
            // Patterns here honour only % and _ and always ignore case. SQL Server also reads [ ]
            // and [^ ] character sets and an ESCAPE clause, and follows the column collation for
            // case, so a bracket in the pattern is matched literally here.
            return Jeu(new[] { (m.Groups[1].Value, typeof(string)) }, table.Where(l => Like(l[critere], motif)).Select(l => new object[] { l[colonne] }));
        }

        //---------------------------------------- actions de l'API
        // rubriques : "CHAMP as alias, ..." ; filtre : "CHAMP op 'valeur' AND ..." où #n est remplacé par le champ #n
        public static string GetActions(string rubriques, string filtre, IFormCollection champs)
        {
            foreach (var cle in champs.Keys.Where(k => k.StartsWith("#")).OrderByDescending(k => k.Length))
                filtre = filtre.Replace(cle, champs[cle].ToString().Replace("'", "''"));
            var conditions = Regex.Matches(filtre ?? "", @"(\w+)\s*(>=|<=|<>|=|LIKE)\s*'((?:[^']|'')*)'", RegexOptions.IgnoreCase);
            var colonnes = rubriques.Split(',').Select(r => Regex.Match(r.Trim(), @"^(\w+)(?:\s+as\s+(\w+))?$", RegexOptions.IgnoreCase))
                .Select(r => (Champ: r.Groups[1].Value, Alias: r.Groups[2].Success ? r.Groups[2].Value : r.Groups[1].Value)).ToList();
            var actions = Actions.Where(a => conditions.All(c => Verifier(a.GetValueOrDefault(c.Groups[1].Value), c.Groups[2].Value.ToUpperInvariant(), c.Groups[3].Value.Replace("''", "'"))));
            return new XElement("output", actions.Select(a => new XElement("action", colonnes.Select(c =>
                new XElement(c.Alias, a.GetValueOrDefault(c.Champ) is DateTime d ? d.ToString("yyyy-MM-ddTHH:mm:ss") : a.GetValueOrDefault(c.Champ)?.ToString() ?? ""))))).ToString();
        }

        static bool Verifier(object valeur, string op, string texte)
        {
            if (op == "LIKE") return Like(valeur?.ToString() ?? "", texte);
            int c = valeur switch
            {
                DateTime d => d.CompareTo(LireDate(texte) ?? DateTime.MinValue),
                int i => int.TryParse(texte, out int n) ? i.CompareTo(n) : -2,
                null => -2,
                _ => string.Compare(valeur.ToString(), texte, StringComparison.OrdinalIgnoreCase)
            };
            return op switch { "=" => c == 0, "<>" => c != 0, ">=" => c >= 0 && c != -2, _ => c <= 0 && c != -2 };
        }

        static DateTime? LireDate(string texte) =>
            DateTime.TryParseExact(texte, new[] { "dd/MM/yyyy", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss" }, Fr, DateTimeStyles.None, out var d) ? d : null;

        // Noms des éléments du xml d'entrée (Temps et DemandeConges les écrivent en casses différentes) vers les champs de l'action
        static readonly Dictionary<string, string> Elements = new(StringComparer.OrdinalIgnoreCase)
        {
            ["type"] = "TIATYPE", ["codeAction"] = "TIACODE", ["codeTiers"] = "TIRCODE", ["tiersType"] = "TIRTYPE", ["intervenant"] = "INTERVENANT",
            ["codeAffaire"] = "AFFCODE", ["objet"] = "TIAOBJET", ["dateDebut"] = "TIADATEDEBUT", ["heureDebut"] = "TIATIMEDEBUT",
            ["dateFin"] = "TIADATEFIN", ["heureFin"] = "TIATIMEFIN", ["resultat"] = "TIARESULTAT", ["commentaire"] = "TIADESCRIPTION",
            ["statut"] = "TIASTATUS", ["etat"] = "TIASTATUS"
        };

        public static string AddActions(string xml)
        {
            XElement entree;
            try { entree = XElement.Parse(xml); }
            catch (Exception e) { return "xml illisible : " + e.Message; }
            var nouvelles = new List<Dictionary<string, object>>();
            foreach (var el in entree.Elements("action"))
            {
                var action = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var champ in el.Elements())
                {
                    string cle = Elements.GetValueOrDefault(champ.Name.LocalName, champ.Name.LocalName);
                    object valeur = champ.Value;
                    if (cle.StartsWith("TIADATE") && (valeur = LireDate(champ.Value)) == null) return $"date invalide : {champ.Name.LocalName} = {champ.Value}";
                    action[cle] = valeur;
                }
                string code = action.GetValueOrDefault("TIRCODE")?.ToString();
                var tiers = Seed.Tiers.FirstOrDefault(t => t.Code == code);
                if (tiers == null && !Seed.Utilisateurs.Any(u => u.TirCode == code)) return "Tiers inconnu : " + code;
                action["TIRSOCIETE"] = tiers?.Societe ?? code;
                nouvelles.Add(action);
            }
            foreach (var a in nouvelles)
            {
                a["TIAID"] = Actions.Select(x => (int)x["TIAID"]).DefaultIfEmpty(0).Max() + 1;
                Actions.Add(a);
            }
            return "<ok></ok>";
        }
    }
}

// Stand-in de l'ERP : la face SQL Server (écouteur TDS 7.4 sans TLS) au-dessus des données de Donnees.
// Répond aux lots SQL et aux appels RPC (procédures stockées, sp_executesql) comme SQL Server.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Erp;

// Un jeu de résultats : colonnes (nom, type string/int/DateTime) et lignes
public class Resultat
{
    public List<(string Nom, Type Type)> Colonnes = new();
    public List<object[]> Lignes = new();
}

// La réponse d'une procédure : un jeu de résultats éventuel et les valeurs des paramètres de sortie
public class Reponse
{
    public Resultat Jeu;
    public Dictionary<string, object> Sorties = new(StringComparer.OrdinalIgnoreCase);
    public int NbLignes;
}

public class ErreurSql : Exception
{
    public int Numero;
    public ErreurSql(int numero, string message) : base(message) { Numero = numero; }
}

public static class Tds
{
    public static void Ecouter(int port)
    {
        var ecoute = new TcpListener(IPAddress.Loopback, port);
        ecoute.Start();
        Console.WriteLine($"ERP : SQL Server (TDS) sur 127.0.0.1:{port}");
        while (true)
        {
            var client = ecoute.AcceptTcpClient();
            new Thread(() => Servir(client)) { IsBackground = true }.Start();
        }
    }

    static void Servir(TcpClient client)
    {
        int taillePaquet = 4096;
        using (client)
        using (var flux = client.GetStream())
        {
            try
            {
                while (true)
                {
                    var (type, msg) = LireMessage(flux);
                    if (msg == null) return;
                    var rep = new Ecrivain();
                    switch (type)
                    {
                        case 0x12: PreLogin(rep); break;
                        case 0x10:
                            taillePaquet = BitConverter.ToInt32(msg, 8);
                            if (taillePaquet < 512) taillePaquet = 4096;
                            // The user name and password in the login packet are never read, so
                            // every login is acknowledged, whereas SQL Server rejects wrong
                            // credentials with a login-failed error.
                            Login(rep, taillePaquet);
                            break;
                        case 0x01: Executer(rep, () => Lot(rep, Encoding.Unicode.GetString(msg, BitConverter.ToInt32(msg, 0), msg.Length - BitConverter.ToInt32(msg, 0))), true); break;
                        case 0x03: Executer(rep, () => Rpc(rep, msg), false); break;
                        case 0x06: rep.Done(0xFD, 0x20, 0, 0); break;
                        default: rep.Done(0xFD, 0, 0, 0); break;
                    }
                    Envoyer(flux, rep.Octets(), taillePaquet);
                }
            }
            catch (IOException) { }
            catch (Exception e) { Console.WriteLine("ERP TDS : " + e.Message); }
        }
    }

    // Lit un message entier (un ou plusieurs paquets jusqu'au statut EOM)
    static (byte, byte[]) LireMessage(Stream flux)
    {
        var corps = new MemoryStream();
        byte type = 0;
        while (true)
        {
            var entete = new byte[8];
            if (!Lire(flux, entete)) return (0, null);
            type = entete[0];
            var donnees = new byte[(entete[2] << 8 | entete[3]) - 8];
            if (!Lire(flux, donnees)) return (0, null);
            corps.Write(donnees);
            if ((entete[1] & 0x01) != 0) return (type, corps.ToArray());
        }
    }

    static bool Lire(Stream flux, byte[] tampon)
    {
        int lu = 0;
        while (lu < tampon.Length)
        {
            int n = flux.Read(tampon, lu, tampon.Length - lu);
            if (n == 0) return false;
            lu += n;
        }
        return true;
    }

    // Découpe la réponse en paquets de la taille négociée
    static void Envoyer(Stream flux, byte[] octets, int taillePaquet)
    {
        int max = taillePaquet - 8, pos = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, octets.Length - pos);
            bool dernier = pos + n >= octets.Length;
            var paquet = new byte[n + 8];
            paquet[0] = 0x04;
            paquet[1] = (byte)(dernier ? 1 : 0);
            paquet[2] = (byte)((n + 8) >> 8);
            paquet[3] = (byte)(n + 8);
            paquet[5] = 0x33;
            paquet[6] = id++;
            Array.Copy(octets, pos, paquet, 8, n);
            flux.Write(paquet);
            pos += n;
        } while (pos < octets.Length);
        flux.Flush();
    }

    static void PreLogin(Ecrivain r)
    {
        // options : VERSION, ENCRYPTION (non supporté), INSTOPT, THREADID, MARS
        byte[][] valeurs = { new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int pos = valeurs.Length * 5 + 1;
        for (int i = 0; i < valeurs.Length; i++)
        {
            r.Octet((byte)i);
            r.Octet((byte)(pos >> 8)); r.Octet((byte)pos);
            r.Octet(0); r.Octet((byte)valeurs[i].Length);
            pos += valeurs[i].Length;
        }
        r.Octet(0xFF);
        foreach (var v in valeurs) r.Octets(v);
    }

    static void Login(Ecrivain r, int taillePaquet)
    {
        r.EnvChange(1, Ecrivain.BVarChar("ERP"), Ecrivain.BVarChar("master"));
        r.EnvChange(7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });
        r.EnvChange(4, Ecrivain.BVarChar(taillePaquet.ToString()), Ecrivain.BVarChar("4096"));
        var nom = Ecrivain.BVarChar("Microsoft SQL Server");
        r.Octet(0xAD);
        r.U16((ushort)(1 + 4 + nom.Length + 4));
        r.Octet(1);
        r.Octets(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        r.Octets(nom);
        r.Octets(new byte[] { 12, 0, 0x07, 0xD0 });
        r.Done(0xFD, 0, 0, 0);
    }

    static void Executer(Ecrivain r, Action action, bool lot)
    {
        try { action(); }
        catch (ErreurSql e)
        {
            r.Erreur(e.Numero, e.Message);
            r.Done(lot ? (byte)0xFD : (byte)0xFE, 0x02, 0, 0);
        }
    }

    static void Lot(Ecrivain r, string texte)
    {
        Resultat jeu;
        // Every batch goes through Donnees.Select, so SET statements, several statements in one
        // batch or any data change come back as a syntax error instead of running as they would on
        // SQL Server.
        lock (Donnees.Verrou) jeu = Donnees.Select(texte, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
        r.Jeu(jeu);
        r.Done(0xFD, 0x10, 0xC1, jeu.Lignes.Count);
    }

    static void Rpc(Ecrivain r, byte[] m)
    {
        int pos = BitConverter.ToInt32(m, 0);
        ushort longueur = BitConverter.ToUInt16(m, pos); pos += 2;
        string proc;
        if (longueur == 0xFFFF)
        {
            ushort id = BitConverter.ToUInt16(m, pos); pos += 2;
            // Only special procedure id 10 is recognised. Other ids that SQL Server runs, such as
            // sp_prepexec or sp_execute, end up as the unknown-procedure error 2812.
            proc = id == 10 ? "sp_executesql" : "procid " + id;
        }
        else
        {
            proc = Encoding.Unicode.GetString(m, pos, longueur * 2); pos += longueur * 2;
        }
        pos += 2;
        var parametres = new List<(string Nom, bool Sortie, object Valeur)>();
        while (pos < m.Length && m[pos] != 0xFF && m[pos] != 0x80)
        {
            int n = m[pos++];
            string nom = Encoding.Unicode.GetString(m, pos, n * 2).Trim().TrimStart('@'); pos += n * 2;
            bool sortie = (m[pos++] & 0x01) != 0;
            parametres.Add((nom, sortie, LireValeur(m, ref pos)));
        }

        var valeurs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        Reponse reponse;
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            // The second sp_executesql argument, the parameter declaration list, is skipped
            // without checking it against the values that follow. SQL Server validates it and
            // raises an error on a mismatch.
            foreach (var p in parametres.Skip(2)) valeurs[p.Nom] = p.Valeur;
            lock (Donnees.Verrou) reponse = new Reponse { Jeu = Donnees.Select((string)parametres[0].Valeur, valeurs) };
        }
        else
        {
            foreach (var p in parametres) valeurs[p.Nom] = p.Valeur;
            lock (Donnees.Verrou) reponse = Donnees.Procedure(proc.Trim(), valeurs);
        }
        if (reponse.Jeu != null)
        {
            r.Jeu(reponse.Jeu);
            r.Done(0xFF, 0x11, 0xC1, reponse.Jeu.Lignes.Count);
        }
        // The return status is always 0. SQL Server sends the value set by the procedure's RETURN.
        r.Octet(0x79); r.I32(0);
        ushort ordinal = 0;
        foreach (var p in parametres)
        {
            if (p.Sortie && reponse.Sorties.TryGetValue(p.Nom, out var v)) r.ValeurRetour(ordinal, p.Nom, v);
            ordinal++;
        }
        r.Done(0xFE, reponse.Jeu == null ? (ushort)0x10 : (ushort)0, 0, reponse.NbLignes);
    }

    // Lit TYPE_INFO puis la valeur d'un paramètre RPC
    static object LireValeur(byte[] m, ref int pos)
    {
        byte type = m[pos++];
        switch (type)
        {
            case 0xE7: case 0xA7: case 0xEF: case 0xAF:
                {
                    ushort max = BitConverter.ToUInt16(m, pos); pos += 2 + 5;
                    Encoding enc = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    if (max == 0xFFFF)
                    {
                        ulong total = BitConverter.ToUInt64(m, pos); pos += 8;
                        if (total == ulong.MaxValue) return null;
                        var morceaux = new MemoryStream();
                        for (uint n = BitConverter.ToUInt32(m, pos); n != 0; n = BitConverter.ToUInt32(m, pos))
                        {
                            morceaux.Write(m, pos + 4, (int)n);
                            pos += 4 + (int)n;
                        }
                        pos += 4;
                        return enc.GetString(morceaux.ToArray());
                    }
                    ushort l = BitConverter.ToUInt16(m, pos); pos += 2;
                    if (l == 0xFFFF) return null;
                    pos += l;
                    return enc.GetString(m, pos - l, l);
                }
            case 0x26: case 0x68: case 0x6F: case 0x6D:
                {
                    pos++;
                    int l = m[pos++];
                    pos += l;
                    int d = pos - l;
                    if (l == 0) return null;
                    if (type == 0x68) return m[d] != 0;
                    if (type == 0x6D) return l == 4 ? BitConverter.ToSingle(m, d) : BitConverter.ToDouble(m, d);
                    if (type == 0x6F)
                        return l == 8 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, d)).AddMilliseconds(BitConverter.ToUInt32(m, d + 4) * 10 / 3.0)
                                      : new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(m, d)).AddMinutes(BitConverter.ToUInt16(m, d + 2));
                    return l switch { 1 => (int)m[d], 2 => (int)BitConverter.ToInt16(m, d), 4 => BitConverter.ToInt32(m, d), _ => BitConverter.ToInt64(m, d) };
                }
            default:
                // Parameters typed decimal, uniqueidentifier, date, datetime2 or varbinary land
                // here and fail, although SQL Server accepts them.
                throw new ErreurSql(8016, $"Le type de paramètre 0x{type:X2} n'est pas pris en charge.");
        }
    }
}

// Écriture des jetons TDS d'une réponse
public class Ecrivain
{
    readonly MemoryStream o = new();

    public byte[] Octets() => o.ToArray();
    public void Octet(byte b) => o.WriteByte(b);
    public void Octets(byte[] b) => o.Write(b);
    public void U16(ushort v) => o.Write(BitConverter.GetBytes(v));
    public void I32(int v) => o.Write(BitConverter.GetBytes(v));

    public static byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();

    public void EnvChange(byte type, byte[] nouveau, byte[] ancien)
    {
        Octet(0xE3);
        U16((ushort)(1 + nouveau.Length + ancien.Length));
        Octet(type); Octets(nouveau); Octets(ancien);
    }

    public void Done(byte jeton, ushort statut, ushort commande, long lignes)
    {
        Octet(jeton); U16(statut); U16(commande); o.Write(BitConverter.GetBytes(lignes));
    }

    public void Erreur(int numero, string message)
    {
        var texte = Encoding.Unicode.GetBytes(message);
        var serveur = BVarChar("ERP");
        Octet(0xAA);
        U16((ushort)(4 + 1 + 1 + 2 + texte.Length + serveur.Length + 1 + 4));
        // State, severity class 16 and line number 1 are fixed here. SQL Server reports the actual
        // values for each error.
        I32(numero); Octet(1); Octet(16);
        U16((ushort)message.Length); Octets(texte);
        Octets(serveur); Octet(0); I32(1);
    }

    // TYPE_INFO selon le type .NET : nvarchar(4000), int ou datetime
    void TypeInfo(Type t)
    {
        if (t == typeof(int)) { Octet(0x26); Octet(4); }
        else if (t == typeof(DateTime)) { Octet(0x6F); Octet(8); }
        else { Octet(0xE7); U16(8000); Octets(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); }
    }

    void Valeur(Type t, object v)
    {
        if (t == typeof(int) || t == typeof(DateTime))
        {
            if (v == null) { Octet(0); return; }
            if (t == typeof(int)) { Octet(4); I32(Convert.ToInt32(v)); return; }
            var d = (DateTime)v;
            Octet(8);
            I32((d.Date - new DateTime(1900, 1, 1)).Days);
            I32((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 3 / 10));
            return;
        }
        if (v == null) { U16(0xFFFF); return; }
        var octets = Encoding.Unicode.GetBytes(v.ToString());
        U16((ushort)octets.Length); Octets(octets);
    }

    public void Jeu(Resultat jeu)
    {
        Octet(0x81);
        U16((ushort)jeu.Colonnes.Count);
        foreach (var (nom, type) in jeu.Colonnes)
        {
            I32(0); U16(0x0001);
            TypeInfo(type);
            Octets(BVarChar(nom));
        }
        foreach (var ligne in jeu.Lignes)
        {
            Octet(0xD1);
            for (int i = 0; i < ligne.Length; i++) Valeur(jeu.Colonnes[i].Type, ligne[i]);
        }
    }

    public void ValeurRetour(ushort ordinal, string nom, object v)
    {
        Octet(0xAC); U16(ordinal);
        Octets(BVarChar("@" + nom));
        Octet(0x01); I32(0); U16(0x0001);
        var t = v?.GetType() ?? typeof(string);
        TypeInfo(t);
        Valeur(t, v);
    }
}

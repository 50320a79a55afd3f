<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowListe.Menu" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>ShowListe - Menu</title></head>
<body>
    <form id="form1" runat="server">
        <h1>ShowListe</h1>
        <h2>Commandes et FAB par statut</h2>
        <ul>
        <% foreach (string s in new[] { "00 - En saisie", "10 - Enregistrée", "20 - En production", "30 - Prête", "40 - BAT Transmis", "50 - Validée annonceur", "60 - Commentée", "70 - Terminée", "99 - Annulée" }) { %>
            <li><a href="Liste.aspx?statut=<%= Server.UrlEncode(s) %>"><%= s %></a>
            <% if (s != "00 - En saisie") { %> - <a href="ListeBat.aspx?statut=<%= Server.UrlEncode(s) %>">BAT</a><% } %></li>
        <% } %>
        </ul>
        <h2>Congés et temps</h2>
        <ul>
            <li><a href="ListeMesConges.aspx">Mes congés</a></li>
            <li><a href="DemandeConges.aspx">Demande de congés</a></li>
            <li><a href="Temps.aspx">Saisie des temps</a></li>
        </ul>
        <h2>Autres pages</h2>
        <ul>
            <li><a href="SaisieOF.aspx">Saisie OF</a></li>
            <li><a href="SaisieCommande.aspx">Saisie commande</a></li>
            <li><a href="EnvoiCdp.aspx">Envoi au chef de projet (10)</a></li>
            <li><a href="EnvoiProd.aspx">Envoi en production (20)</a></li>
            <li><a href="RetourCDP.aspx">Retour au chef de projet (30)</a></li>
            <li><a href="EnvoiAnnonceur.aspx">Envoi à l'annonceur (40)</a></li>
            <li><a href="TerminerCommande.aspx">Terminer une commande (70)</a></li>
            <li><a href="GoToListe.aspx">Aller à une liste</a></li>
            <li><a href="Content1.aspx">Recherche ordre / BAT</a></li>
            <li><a href="WebForm1.aspx">Codes tiers</a></li>
        </ul>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowListe.Connection" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>ShowListe - Connexion</title></head>
<body>
    <form id="form1" runat="server">
        <h1>ShowListe</h1>
        <p>Identifiant : <asp:TextBox ID="loginBox" runat="server" /></p>
        <p>Mot de passe : <asp:TextBox ID="passwordBox" runat="server" TextMode="Password" /></p>
        <asp:Button ID="connexionBouton" runat="server" Text="Se connecter" OnClick="connexionBouton_Click" />
        <p><asp:Label ID="messageLabel" runat="server" /></p>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowListe.WebForm1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>ShowListe - Codes tiers</title><script src="suggestions.js"></script></head>
<body>
    <form id="form1" runat="server">
        <p>Code tiers : <asp:TextBox ID="villeText" runat="server" list="listeVille" onkeyup="suggerer(this, 'GetCompletionList', 'listeVille')" /></p>
        <datalist id="listeVille"></datalist>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowListe.GoToListe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>ShowListe - Aller à une liste</title></head>
<body>
    <form id="form1" runat="server">
        <p>Statut (ex. 30 - Prête) : <asp:TextBox ID="tableBox" runat="server" />
        <asp:Button ID="goToListeButton" runat="server" Text="Ouvrir la liste" OnClick="goToListeButton_Click" /></p>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowListe.DemandeConges" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>ShowListe - Demande de congés</title></head>
<body>
    <form id="myForm" runat="server">
        <a href="Menu.aspx">Menu</a> - <a href="ListeMesConges.aspx">Mes congés</a>
        <div id="myDiv" runat="server">
            <h2><asp:Label ID="titleLabel" runat="server" Text="Nouvelle demande de congés" /></h2>
            <asp:Literal ID="Literal1" runat="server" />
            <asp:Table ID="myTab" runat="server">
                <asp:TableRow>
                    <asp:TableCell>Du<br /><asp:Calendar ID="dateDebutCalendar" runat="server" /></asp:TableCell>
                    <asp:TableCell>Au<br /><asp:Calendar ID="dateFinCalendar" runat="server" /></asp:TableCell>
                </asp:TableRow>
                <asp:TableRow>
                    <asp:TableCell>À partir de<br /><asp:ListBox ID="heureDebutListBox" runat="server" Rows="1">
                        <asp:ListItem Value="0800" Selected="True">08:00</asp:ListItem>
                        <asp:ListItem Value="0900">09:00</asp:ListItem>
                        <asp:ListItem Value="1000">10:00</asp:ListItem>
                        <asp:ListItem Value="1100">11:00</asp:ListItem>
                        <asp:ListItem Value="1200">12:00</asp:ListItem>
                        <asp:ListItem Value="1300">13:00</asp:ListItem>
                        <asp:ListItem Value="1400">14:00</asp:ListItem>
                        <asp:ListItem Value="1500">15:00</asp:ListItem>
                        <asp:ListItem Value="1600">16:00</asp:ListItem>
                        <asp:ListItem Value="1700">17:00</asp:ListItem>
                        <asp:ListItem Value="1800">18:00</asp:ListItem>
                    </asp:ListBox></asp:TableCell>
                    <asp:TableCell>Jusqu'à<br /><asp:ListBox ID="heureFinListBox" runat="server" Rows="1">
                        <asp:ListItem Value="0800">08:00</asp:ListItem>
                        <asp:ListItem Value="0900">09:00</asp:ListItem>
                        <asp:ListItem Value="1000">10:00</asp:ListItem>
                        <asp:ListItem Value="1100">11:00</asp:ListItem>
                        <asp:ListItem Value="1200">12:00</asp:ListItem>
                        <asp:ListItem Value="1300">13:00</asp:ListItem>
                        <asp:ListItem Value="1400">14:00</asp:ListItem>
                        <asp:ListItem Value="1500">15:00</asp:ListItem>
                        <asp:ListItem Value="1600">16:00</asp:ListItem>
                        <asp:ListItem Value="1700">17:00</asp:ListItem>
                        <asp:ListItem Value="1800" Selected="True">18:00</asp:ListItem>
                    </asp:ListBox></asp:TableCell>
                </asp:TableRow>
            </asp:Table>
            <p>Commentaire :<br /><asp:TextBox ID="commentaireTextBox" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></p>
            <span id="statutLabel" runat="server" visible="false">Statut :</span>
            <div id="statutListBox" runat="server" visible="false">
                <asp:ListBox ID="myListBox" runat="server" Rows="3">
                    <asp:ListItem Value="1-demande">Demandée</asp:ListItem>
                    <asp:ListItem Value="2-acceptée">Acceptée</asp:ListItem>
                    <asp:ListItem Value="3-refusée">Refusée</asp:ListItem>
                </asp:ListBox>
            </div>
            <div id="nextStatutDiv" runat="server">
                <asp:HiddenField ID="resultatField" runat="server" />
                <asp:Button ID="validerBouton" runat="server" Text="Valider" OnClick="validerBouton_Click" />
                <asp:Button ID="supprimerBouton" runat="server" Text="Supprimer" Visible="false" OnClick="supprimerBouton_Click" />
            </div>
        </div>
    </form>
</body>
</html>

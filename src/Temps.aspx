<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowListe.Temps" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>ShowListe - Temps</title><script src="suggestions.js"></script></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="Menu.aspx">Menu</a>
        <h2>Saisie des temps</h2>
        <div id="addActionDIV" runat="server" visible="false">
            <asp:Label ID="errorLabel" runat="server" />
            <p>
                <asp:Label ID="labelCodeAffaire" runat="server" Text="Affaire" />
                <asp:TextBox ID="textCodeAffaire" runat="server" list="listeAffaires" onkeyup="suggerer(this, 'GetCompletionListtextCodeAffaire', 'listeAffaires')" />
                <asp:Label ID="labelTypeTiers" runat="server" Text="Type de tiers" />
                <asp:TextBox ID="textTypeTiers" runat="server" />
                <asp:Label ID="labelCodeTiers" runat="server" Text="Tiers" />
                <asp:TextBox ID="textCodeTiers" runat="server" list="listeTiers" onkeyup="suggerer(this, 'GetCompletionListtextCodeTiers', 'listeTiers')" />
            </p>
            <p>
                <asp:Label ID="labelDate" runat="server" Text="Date" />
                <asp:TextBox ID="textDate" runat="server" />
                <asp:Label ID="labelHeureDebut" runat="server" Text="Début (hh:mm)" />
                <asp:TextBox ID="textHeureDebut" runat="server" />
                <asp:Label ID="labelHeureFin" runat="server" Text="Fin (hh:mm)" />
                <asp:TextBox ID="textHeureFin" runat="server" />
                <asp:Label ID="labelQuantite" runat="server" Text="Quantité" />
                <asp:TextBox ID="textQuantite" runat="server" />
                <asp:Label ID="labelTypeOperation" runat="server" Text="Opération" />
                <asp:DropDownList ID="dropTypeOperation" runat="server" />
                <asp:Button ID="boutonValider" runat="server" Text="Enregistrer" OnClick="boutonValider_Click" />
            </p>
            <datalist id="listeAffaires"></datalist>
            <datalist id="listeTiers"></datalist>
        </div>
        <asp:Label ID="myLabel" runat="server" />
        <p>
            Depuis le <asp:TextBox ID="dateFiltre" runat="server" AutoPostBack="true" OnTextChanged="filtreBox_TextChanged" />
            <asp:Label ID="Label1" runat="server" Text="Affaire" />
            <asp:TextBox ID="codeAffaireFiltre" runat="server" AutoPostBack="true" OnTextChanged="filtreBox_TextChanged" />
            <asp:Label ID="Label2" runat="server" Text="Client" />
            <asp:TextBox ID="codeClientFiltre" runat="server" AutoPostBack="true" OnTextChanged="filtreBox_TextChanged" />
        </p>
        <asp:UpdatePanel ID="myUpdatePanel" runat="server">
            <ContentTemplate>
                <asp:Label ID="nbLignesLabel" runat="server" />
                <asp:DataGrid ID="myDataGrid" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>

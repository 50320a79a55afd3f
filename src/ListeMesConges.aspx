<%@ Page Title="Mes congés" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.ListeMesConges" %>
<%@ Register TagPrefix="sl" Namespace="Stubs" Assembly="ShowListe" %>
<asp:Content ID="Content2" ContentPlaceHolderID="Listes" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="myDiv" runat="server">
        <h2><asp:Label ID="titreLabel" runat="server" Text="Mes congés" /></h2>
        <asp:Label ID="myLabel" runat="server" />
        <asp:Button ID="demandeCongesBouton" runat="server" Text="Demande de congés" OnClick="demandeCongesBouton_Click" />
        <p>Filtre : <asp:TextBox ID="filtreBox" runat="server" AutoPostBack="true" OnTextChanged="filtreBox_TextChanged" /></p>
        <asp:UpdatePanel ID="myUpdatePanel" runat="server">
            <ContentTemplate>
                <asp:Label ID="nbLignesLabel" runat="server" />
                <sl:DataGridMono ID="myDataGrid" runat="server" AllowSorting="true" OnSortCommand="myDataGrid_SortCommand" OnItemCreated="myDataGrid_ItemCreated" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
</asp:Content>

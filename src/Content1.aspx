<%@ Page Title="Recherche" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.Content1" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <p><asp:Label ID="Label1" runat="server" Text="Numéro d'ordre" /> : <asp:TextBox ID="numOrdreBox" runat="server" OnTextChanged="numOrdreBox_TextChanged" /></p>
    <p><asp:Label ID="numOrdreLabel" runat="server" /></p>
    <p><asp:Label ID="Label2" runat="server" Text="Support" /> <asp:Label ID="Label3" runat="server" /></p>
    <p><asp:Label ID="Label4" runat="server" Text="Annonceur" /> <asp:Label ID="Label5" runat="server" /></p>
    <p><asp:Label ID="Label6" runat="server" Text="Fichier BAT" /> : <asp:TextBox ID="batBox" runat="server" OnTextChanged="batBox_TextChanged" /></p>
    <p><asp:Label ID="pdfPath" runat="server" /></p>
    <asp:Button ID="sendButton" runat="server" Text="Envoyer" />
</asp:Content>

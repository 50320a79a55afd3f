<%@ Page Title="Envoyer le BAT à l'annonceur (40 - BAT Transmis)" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.EnvoiAnnonceur" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Envoyer le BAT à l'annonceur (40 - BAT Transmis)</h2>
    <p>Numéro : <asp:TextBox ID="batBox" runat="server" /></p>
    <asp:Button ID="sendButton" runat="server" Text="Envoyer" OnClick="Button1_Click" />
    <p><asp:Label ID="pdfPath" runat="server" /></p>
</asp:Content>

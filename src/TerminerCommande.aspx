<%@ Page Title="Terminer la commande (70 - Terminée)" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.TerminerCommande" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Terminer la commande (70 - Terminée)</h2>
    <p>Numéro : <asp:TextBox ID="batBox" runat="server" /></p>
    <asp:Button ID="sendButton" runat="server" Text="Envoyer" OnClick="Button1_Click" />
    <p><asp:Label ID="pdfPath" runat="server" /></p>
</asp:Content>

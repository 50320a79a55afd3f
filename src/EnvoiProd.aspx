<%@ Page Title="Envoyer l'OF en production (20 - En production)" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.EnvoiProd" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Envoyer l'OF en production (20 - En production)</h2>
    <p>Numéro : <asp:TextBox ID="numOrdreBox" runat="server" /></p>
    <asp:Button ID="Button1" runat="server" Text="Envoyer" OnClick="Button1_Click" />
</asp:Content>

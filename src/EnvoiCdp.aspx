<%@ Page Title="Envoyer l'OF au chef de projet (10 - Enregistrée)" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.EnvoiCdp" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Envoyer l'OF au chef de projet (10 - Enregistrée)</h2>
    <p>Numéro : <asp:TextBox ID="numOrdreBox" runat="server" /></p>
    <asp:Button ID="Button1" runat="server" Text="Envoyer" OnClick="Button1_Click" />
</asp:Content>

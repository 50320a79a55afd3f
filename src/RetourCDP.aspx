<%@ Page Title="Renvoyer le BAT au chef de projet (30 - Prête)" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.RetourCdp" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Renvoyer le BAT au chef de projet (30 - Prête)</h2>
    <p>Numéro : <asp:TextBox ID="numOrdreBox" runat="server" /></p>
    <p>Fichier BAT : <asp:TextBox ID="batBox" runat="server" /></p>
    <asp:Button ID="Button1" runat="server" Text="Envoyer" OnClick="Button1_Click" />
</asp:Content>

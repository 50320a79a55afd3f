<%@ Page Title="Saisie OF" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.SaisieOF" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Saisie OF</h2>
    <p>Numéro d'ordre : <asp:TextBox ID="numOrdreBox" runat="server" /></p>
    <p>Support : <asp:TextBox ID="supportBox" runat="server" /></p>
    <p>Société : <asp:TextBox ID="societeBox" runat="server" /></p>
    <p>Nom du client : <asp:TextBox ID="nomClientBox" runat="server" /></p>
    <p>Téléphone : <asp:TextBox ID="numTelBox" runat="server" /></p>
    <p>Mail : <asp:TextBox ID="mailBox" runat="server" /></p>
    <p>Taille dans la page : <asp:TextBox ID="sizeOnPage" runat="server" /></p>
</asp:Content>

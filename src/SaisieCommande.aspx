<%@ Page Title="Saisie commande" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.SaisieCommande" %>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Saisie commande</h2>
    <p>Numéro d'ordre : <asp:TextBox ID="numOrdreBox" runat="server" /></p>
    <p>Support : <asp:TextBox ID="supportBox" runat="server" /></p>
    <p>Mail : <asp:TextBox ID="mailBox" runat="server" /></p>
</asp:Content>

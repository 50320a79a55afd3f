<%@ Page Title="Liste" Language="C#" MasterPageFile="~/Site1.master" AutoEventWireup="true" Inherits="ShowListe.Liste" %>
<%@ Register TagPrefix="sl" Namespace="Stubs" Assembly="ShowListe" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <script type="text/javascript">
        //Initialiser l'ecran en focalisant le filtre
        function InitialiseScreen() {
            var filtre = document.getElementById('<%= filtreBox.ClientID %>');
            if (filtre) filtre.focus();
        }
    </script>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="Listes" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="myDiv" runat="server">
        <h2><asp:Label ID="titreLabel" runat="server" /></h2>
        <asp:Label ID="myLabel" runat="server" />
        <p>Filtre : <asp:TextBox ID="filtreBox" runat="server" onchange="__doPostBack('UpdatePanelID','')" /></p>
        <asp:UpdatePanel ID="myUpdatePanel" runat="server">
            <ContentTemplate>
                <asp:Label ID="nbLignesLabel" runat="server" />
                <sl:DataGridMono ID="myDataGrid" runat="server" AutoGenerateColumns="false" OnItemDataBound="myDataGrid_ItemDataBound">
                    <Columns>
                        <asp:BoundColumn DataField="Commande" HeaderText="Commande" />
                        <asp:BoundColumn DataField="Ordre" HeaderText="Ordre" />
                        <asp:BoundColumn DataField="Parution" HeaderText="Parution" />
                        <asp:BoundColumn DataField="Annonceur" HeaderText="Annonceur" />
                        <asp:BoundColumn DataField="Graphiste" HeaderText="Graphiste" />
                    </Columns>
                </sl:DataGridMono>
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
</asp:Content>

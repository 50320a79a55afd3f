<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowListe.Fiche" %>
<%@ Register TagPrefix="sl" Namespace="System.Web.UI.HtmlControls" Assembly="ShowListe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>ShowListe - Fiche</title></head>
<body>
    <form id="myForm" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="Menu.aspx">Menu</a>
        <div id="myDiv" runat="server">
            <h2><asp:Label ID="titreLabel" runat="server" /></h2>
            <div id="fileUploadDiv" runat="server" visible="false">
                Document : <asp:FileUpload ID="fileUpload" runat="server" />
                <asp:Button ID="fileUploadButton" runat="server" Text="Ajouter le document" OnClick="fileUploadButton_Click" />
            </div>
            <div id="operationsDiv" runat="server" visible="false">
                <asp:Table ID="FicheRightButtons" runat="server">
                    <asp:TableRow>
                        <asp:TableCell ID="batCellAbove" runat="server" Visible="false">BAT</asp:TableCell>
                        <asp:TableCell ID="nextStatutCellAbove" runat="server" Visible="false">
                            Étape suivante <asp:Label ID="chooseGraphistLabel" runat="server" Text="(choisir le graphiste)" Visible="false" />
                        </asp:TableCell>
                        <asp:TableCell ID="statutCellAbove" runat="server" Visible="false">Changer le statut</asp:TableCell>
                    </asp:TableRow>
                    <asp:TableRow>
                        <asp:TableCell ID="nextStatutCell" runat="server" Visible="false">
                            <div id="batCell" runat="server" visible="false">
                                <asp:FileUpload ID="uploadBAT" runat="server" />
                                <asp:Button ID="apercuBATBouton" runat="server" Text="Envoyer le BAT" Visible="false" OnClick="apercuBATBouton_Click" />
                            </div>
                            <div id="chooseGraphistDiv" runat="server" visible="false">
                                <asp:ListBox ID="chooseGraphistListBox" runat="server" />
                            </div>
                            <asp:HiddenField ID="statutField" runat="server" />
                            <asp:Button ID="nextStatutBouton" runat="server" Text="Suivant" />
                        </asp:TableCell>
                        <asp:TableCell ID="statutCell" runat="server" Visible="false">
                            <asp:ListBox ID="myListBox" runat="server">
                                <asp:ListItem>00 - En saisie</asp:ListItem>
                                <asp:ListItem>10 - Enregistrée</asp:ListItem>
                                <asp:ListItem>20 - En production</asp:ListItem>
                                <asp:ListItem>30 - Prête</asp:ListItem>
                                <asp:ListItem>40 - BAT Transmis</asp:ListItem>
                                <asp:ListItem>50 - Validée annonceur</asp:ListItem>
                                <asp:ListItem>60 - Commentée</asp:ListItem>
                                <asp:ListItem>70 - Terminée</asp:ListItem>
                                <asp:ListItem>99 - Annulée</asp:ListItem>
                            </asp:ListBox>
                            <asp:Button ID="changeStatutBouton" runat="server" Text="Changer le statut" OnClick="changeStatutBouton_Click" />
                        </asp:TableCell>
                    </asp:TableRow>
                </asp:Table>
            </div>
            <asp:Table ID="myTab" runat="server" />
            <asp:Table ID="tabInfos" runat="server" />
            <asp:DataGrid ID="maGrille" runat="server" />
            <p>Note :<br /><asp:TextBox ID="noteTextBox" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></p>
            <p><asp:LinkButton ID="ouvrirPDF" runat="server" Text="Ouvrir le BAT" Visible="false" OnClick="ouvrirPDF_Click" /><br />
            <sl:HtmlIframe ID="pdfFrame" runat="server" Visible="false" width="207" height="200" /></p>
            <p><asp:LinkButton ID="ouvrirFicheFab" runat="server" Text="Ouvrir la fiche de fabrication" Visible="false" OnClick="ouvrirFicheFab_Click" /><br />
            <sl:HtmlIframe ID="fabFrame" runat="server" Visible="false" width="207" height="200" /></p>
            <div id="commandefilesDiv" runat="server"></div>
        </div>
    </form>
</body>
</html>

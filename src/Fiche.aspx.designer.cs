namespace ShowListe
{
    public partial class Fiche
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl myDiv;
        protected global::System.Web.UI.WebControls.Label titreLabel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fileUploadDiv;
        protected global::System.Web.UI.WebControls.FileUpload fileUpload;
        protected global::System.Web.UI.WebControls.Button fileUploadButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl operationsDiv;
        protected global::System.Web.UI.WebControls.Table FicheRightButtons;
        protected global::System.Web.UI.WebControls.TableCell batCellAbove;
        protected global::System.Web.UI.WebControls.TableCell nextStatutCellAbove;
        protected global::System.Web.UI.WebControls.Label chooseGraphistLabel;
        protected global::System.Web.UI.WebControls.TableCell statutCellAbove;
        protected global::System.Web.UI.WebControls.TableCell nextStatutCell;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl batCell;
        protected global::System.Web.UI.WebControls.FileUpload uploadBAT;
        protected global::System.Web.UI.WebControls.Button apercuBATBouton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl chooseGraphistDiv;
        protected global::System.Web.UI.WebControls.ListBox chooseGraphistListBox;
        protected global::System.Web.UI.WebControls.HiddenField statutField;
        protected global::System.Web.UI.WebControls.Button nextStatutBouton;
        protected global::System.Web.UI.WebControls.TableCell statutCell;
        protected global::System.Web.UI.WebControls.ListBox myListBox;
        protected global::System.Web.UI.WebControls.Button changeStatutBouton;
        protected global::System.Web.UI.WebControls.Table myTab;
        protected global::System.Web.UI.WebControls.Table tabInfos;
        protected global::System.Web.UI.WebControls.DataGrid maGrille;
        protected global::System.Web.UI.WebControls.TextBox noteTextBox;
        protected global::System.Web.UI.WebControls.LinkButton ouvrirPDF;
        protected global::System.Web.UI.HtmlControls.HtmlIframe pdfFrame;
        protected global::System.Web.UI.WebControls.LinkButton ouvrirFicheFab;
        protected global::System.Web.UI.HtmlControls.HtmlIframe fabFrame;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl commandefilesDiv;
    }
}

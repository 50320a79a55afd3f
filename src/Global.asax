<%@ Application Inherits="ShowListe.Global" Language="C#" %>

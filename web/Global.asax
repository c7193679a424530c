<%@ Application Language="C#" Inherits="Dalnetec.Web.Global" %>

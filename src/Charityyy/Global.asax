<%@ Application Codebehind="Global.asax.cs" Inherits="Charityyy.MvcApplication" Language="C#" %>

<%@ Application Codebehind="Global.asax.cs" Inherits="CharityServices.WebApiApplication" Language="C#" %>

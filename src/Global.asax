<%@ Application Codebehind="Global.asax.cs" Inherits="LANRENEX.MvcApplication" Language="C#" %>

<%@ Application Codebehind="Global.asax.cs" Inherits="ALPHA.Global" Language="C#" %>

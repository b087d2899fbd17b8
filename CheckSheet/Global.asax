<%@ Application Codebehind="Global.asax.cs" Inherits="CheckSheet.Global" Language="C#" %>

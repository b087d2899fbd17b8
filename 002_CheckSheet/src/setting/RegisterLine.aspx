<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../setting_RegisterLine.aspx.cs" Inherits="CheckSheet.RegisterLine" %>

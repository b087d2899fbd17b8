<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="saveimage1.aspx.cs" Inherits="CheckSheet.saveimage1" %>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../Jig_check_sheet.aspx.cs" Inherits="CheckSheet.checkinput.Jig_check_sheet" %>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Machine_check_sheet.aspx.cs" Inherits="CheckSheet.checkinput.Machine_check_sheet" %>

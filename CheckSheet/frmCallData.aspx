<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="frmCallData.aspx.cs" Inherits="CheckSheet.frmCallData" %>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="frmCallData.cs" Inherits="ALPHA.frmCallData" %>

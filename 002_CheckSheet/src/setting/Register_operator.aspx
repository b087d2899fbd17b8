<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="setting_Register_operator.aspx.cs" Inherits="CheckSheet.setting.Register_operator" %>

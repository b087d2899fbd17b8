<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../setting_RegisterMachine.aspx.cs" Inherits="CheckSheet.RegisterMachine" %>

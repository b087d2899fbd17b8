<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Jig_inspection_item_edit.aspx.cs" Inherits="CheckSheet.setting.Jig_inspection_item_edit" %>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Machine_inspection_item_edit.aspx.cs" Inherits="CheckSheet.setting.Machine_inspection_item_edit" %>

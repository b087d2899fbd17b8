<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="XR-inspection-item-edit.aspx.cs" Inherits="CheckSheet.setting.XR_inspection_item_edit" %>

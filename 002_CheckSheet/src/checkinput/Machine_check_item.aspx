<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Machine_check_item.aspx.cs" Inherits="CheckSheet.checkinput.Machine_check_item" %>

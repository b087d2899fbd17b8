<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../Machine_input_check_number.aspx.cs" Inherits="CheckSheet.Machine_input_check_number" %>

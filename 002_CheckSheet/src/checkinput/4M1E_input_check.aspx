<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_4M1E_input_check.aspx.cs" Inherits="CheckSheet.checkinput._4M1E_input_check" %>

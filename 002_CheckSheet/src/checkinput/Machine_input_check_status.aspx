<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Machine_input_check_status.aspx.cs" Inherits="CheckSheet.checkinput.Machine_input_check_status" %>

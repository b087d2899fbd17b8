<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../XR_chart_input_check_number.aspx.cs" Inherits="CheckSheet.XR_chart_input_check_number" %>

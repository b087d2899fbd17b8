<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Opencamera_takephoto1.aspx.cs" Inherits="CheckSheet.checkinput.Opencamera_takephoto1" %>

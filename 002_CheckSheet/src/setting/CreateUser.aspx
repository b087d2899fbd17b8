<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../CreateUser.aspx.cs" Inherits="CheckSheet.CreateUser" %>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MngInfo.cs" Inherits="ALPHA.MngInfo" %>

<%@ Page Language="C#" MasterPageFile="~/SiteMaster.Master" AutoEventWireup="true" CodeBehind="CheckItemResultApprove.aspx.cs" Inherits="CheckSheet.CheckItemResultApprove" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Result approval</h2>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
</asp:Content>

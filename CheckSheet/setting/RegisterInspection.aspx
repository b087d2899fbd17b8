<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="../RegisterInspection.aspx.cs" Inherits="CheckSheet.RegisterInspection" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Register inspection</h2>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="../RegisterJig.aspx.cs" Inherits="CheckSheet.RegisterJig" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Register jig</h2>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
</asp:Content>

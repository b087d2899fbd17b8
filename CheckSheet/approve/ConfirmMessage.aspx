<%@ Page Title="ConfirmMessage" Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" CodeBehind="ConfirmMessage.aspx.cs" Inherits="CheckSheet.approve.ConfirmMessage" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <p>ConfirmMessage.saveconfirm: the confirm and approval pages post to it.</p>
</asp:Content>

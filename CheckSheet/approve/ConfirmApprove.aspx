<%@ Page Title="ConfirmApprove" Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" CodeBehind="ConfirmApprove.aspx.cs" Inherits="CheckSheet.approve.ConfirmApprove" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <p>ConfirmApprove.saveconfirm: the confirm and approval pages post to it.</p>
</asp:Content>

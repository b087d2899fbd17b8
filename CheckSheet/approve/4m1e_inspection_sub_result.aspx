<%@ Page Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" ClientIDMode="Static" CodeBehind="4m1e_inspection_sub_result.aspx.cs" Inherits="CheckSheet.approve._4m1e_inspection_sub_result" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Predictable" Text="4M1E check result of one machine" /></h2>
    <p>
        <asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /> <asp:Label ID="txt_lamp" runat="server" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:Label ID="txt_linename" runat="server" /> (<asp:Label ID="txt_linegroup" runat="server" />)
        <asp:Label ID="lbl_model" runat="server" Text="Model" /> <asp:Label ID="txt_model" runat="server" /> <asp:Label ID="txt_partnumber" runat="server" />
        <asp:Label ID="lbl_machine" runat="server" Text="Machine" /> <asp:Label ID="txt_machinename" runat="server" />
        Month <span id="apmonth"></span>
    </p>
    <table id="apgrid" border="1" style="border-collapse:collapse;font-size:small"></table>
    <p><button type="button" onclick="apsubpage('4m1e', -1)">&lt;</button> <span id="appageno"></span> <button type="button" onclick="apsubpage('4m1e', 1)">&gt;</button></p>
    <p>
        <asp:Button ID="btnback" runat="server" Text="Back" OnClientClick="location = '4m1e_inspection_result'; return false" />
    </p>
    <script src="<%= ResolveUrl("~/Scripts/approve.js") %>"></script>
    <script>document.addEventListener('DOMContentLoaded', function () { apsub('4m1e'); });</script>
</asp:Content>

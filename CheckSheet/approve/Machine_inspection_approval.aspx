<%@ Page Title="Machine: check and approve machines" Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" CodeBehind="Machine_inspection_approval.aspx.cs" Inherits="CheckSheet.approve.Machine_inspection_approval" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Machine: check and approve machines" /></h2>
    <p><asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /> <asp:Label ID="txt_lamp" runat="server" ClientIDMode="Static" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:Label ID="txt_linename" runat="server" ClientIDMode="Static" /> <asp:Label ID="txt_linegroup" runat="server" ClientIDMode="Static" style="color:#888" />
        <asp:Label ID="lbl_model" runat="server" Text="Model" /> <asp:Label ID="txt_model" runat="server" ClientIDMode="Static" />
        Part number <asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" /></p>
    <p>Machine <select id="machine"><option value="">(all)</option></select></p>
    <table border="1" style="border-collapse:collapse">
        <thead><tr id="head"><th>Machine</th><th></th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <p id="norows">No machines to check or approve.</p>
    <p><button type="button" onclick="return o.load(-1)">&lt;</button> <span id="pageno"></span> <button type="button" onclick="return o.load(1)">&gt;</button>
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script src="<%= ResolveUrl("~/Scripts/confirm.js") %>"></script>
    <script>var o = { page: 'Machine_inspection_approval', type: 1, approval: true };
        document.addEventListener('DOMContentLoaded', function () { approvalpage(o); });</script>
</asp:Content>

<%@ Page Title="4M1E: confirm records" Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" CodeBehind="../4m1e_inspection_machine_confirm.aspx.cs" Inherits="CheckSheet._4m1e_inspection_machine_confirm" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="4M1E: confirm records" /></h2>
    <p><asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /> <asp:Label ID="txt_lamp" runat="server" ClientIDMode="Static" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:Label ID="txt_linename" runat="server" ClientIDMode="Static" /> <asp:Label ID="txt_linegroup" runat="server" ClientIDMode="Static" style="color:#888" />
        <asp:Label ID="lbl_model" runat="server" Text="Model" /> <asp:Label ID="txt_model" runat="server" ClientIDMode="Static" />
        Part number <asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" /></p>
    <table border="1" style="border-collapse:collapse">
        <tr><th>Photo</th><th>Machine</th><th>Item</th><th>Date</th><th>Notice</th><th></th><th></th></tr>
        <tr id="row_0"><td><asp:Button ID="btn_piz_0" runat="server" ClientIDMode="Static" Text="Photo" UseSubmitBehavior="false" /></td><td><asp:Label ID="txt_Machine_0" runat="server" ClientIDMode="Static" data-col="machinename" /></td><td><asp:Label ID="txt_Item_0" runat="server" ClientIDMode="Static" data-col="itemname" /></td><td><asp:Label ID="txt_Date_0" runat="server" ClientIDMode="Static" data-col="recdate" /></td><td><asp:Label ID="txt_Comment_0" runat="server" ClientIDMode="Static" data-col="noticeshort" /></td><td><asp:Button ID="btn_check_0" runat="server" ClientIDMode="Static" Text="Confirm" UseSubmitBehavior="false" /></td><td><asp:Button ID="btn_reject_0" runat="server" ClientIDMode="Static" Text="Reject" UseSubmitBehavior="false" /></td></tr>
    </table>
    <p id="norows">No records waiting.</p>
    <p><button type="button" onclick="return o.load(-1)">&lt;</button> <span id="pageno"></span> <button type="button" onclick="return o.load(1)">&gt;</button>
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script src="<%= ResolveUrl("~/Scripts/confirm.js") %>"></script>
    <script>var o = { page: '4m1e_inspection_machine_confirm', type: 4, joined: true };
        document.addEventListener('DOMContentLoaded', function () { confirmpage(o); });</script>
</asp:Content>

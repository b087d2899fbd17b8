<%@ Page Title="X-R chart: confirm one item" Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" CodeBehind="XR_inspection_machine_sub_confirm.aspx.cs" Inherits="CheckSheet.approve.XR_inspection_machine_sub_confirm" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="X-R chart: confirm one item" /></h2>
    <p><asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /> <asp:Label ID="txt_lamp" runat="server" ClientIDMode="Static" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:Label ID="txt_linename" runat="server" ClientIDMode="Static" /> <asp:Label ID="txt_linegroup" runat="server" ClientIDMode="Static" style="color:#888" />
        <asp:Label ID="lbl_model" runat="server" Text="Model" /> <asp:Label ID="txt_model" runat="server" ClientIDMode="Static" />
        Part number <asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" />
        <asp:Label ID="lbl_machine" runat="server" Text="Machine" /> <asp:Label ID="txt_machine" runat="server" ClientIDMode="Static" /></p>
    <table border="1" style="border-collapse:collapse">
        <tr><th>Photo</th><th>Item</th><th>Date</th><th>Notice</th><th>Confirmed</th><th></th><th></th></tr>
        <tr id="row_0"><td><button type="button" id="btn_piz_0">Photo</button></td><td><asp:Label ID="txt_Item_0" runat="server" ClientIDMode="Static" data-col="itemname" /></td><td><asp:Label ID="txt_Date_0" runat="server" ClientIDMode="Static" data-col="recdate" /></td><td><asp:Label ID="txt_Comment_0" runat="server" ClientIDMode="Static" data-col="noticeshort" /></td><td><span id="txt_Status_0" data-col="confirm_status"></span></td><td><asp:Button ID="btn_check_0" runat="server" ClientIDMode="Static" Text="Confirm" UseSubmitBehavior="false" /></td><td><asp:Button ID="btn_reject_0" runat="server" ClientIDMode="Static" Text="Reject" UseSubmitBehavior="false" /></td></tr>
    </table>
    <p id="norows">No records waiting.</p>
    <p><button type="button" onclick="return o.load(-1)">&lt;</button> <span id="pageno"></span> <button type="button" onclick="return o.load(1)">&gt;</button>
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script src="<%= ResolveUrl("~/Scripts/confirm.js") %>"></script>
    <script>var o = { page: 'XR_inspection_machine_sub_confirm', type: 2 };
        document.addEventListener('DOMContentLoaded', function () { confirmpage(o); });</script>
</asp:Content>

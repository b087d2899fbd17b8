<%@ Page Title="Tooling check sheet" Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" ClientIDMode="Static" CodeBehind="Tooling_check_sheet.aspx.cs" Inherits="CheckSheet.checkinput.Tooling_check_sheet" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Tooling check sheet" /></h2>
    <p><asp:Label ID="lbl_line" runat="server" Text="Line" />: <asp:Label ID="txt_line" runat="server" />
        <asp:Label ID="lbl_modelno" runat="server" Text="Model" />: <asp:Label ID="txt_modelno" runat="server" />
        <asp:Label ID="lbl_machine" runat="server" Text="Machine" />: <asp:Label ID="txt_machine" runat="server" />
        <asp:Label ID="lbl_type" runat="server" Text="Report type" />: <asp:Label ID="txt_type" runat="server" /></p>
    <p><asp:Label ID="lbl_doctype" runat="server" Text="Sheet" />: <asp:Label ID="txt_doctype" runat="server" />
        <asp:Label ID="lbl_docversion" runat="server" Text="Doc no." />: <asp:Label ID="txt_docversion" runat="server" />
        <asp:Label ID="lbl_date" runat="server" Text="Date" />: <asp:Label ID="txt_date" runat="server" />
        <asp:Label ID="lbl_shift" runat="server" Text="Shift" />: <asp:Label ID="txt_shift" runat="server" />
        <asp:Label ID="lbl_lotno" runat="server" Text="Lot no." />: <asp:Label ID="txt_lotno" runat="server" /></p>
    <p><asp:Button ID="btnnew" runat="server" Text="New round" OnClientClick="return sheetnew()" />
        <asp:Button ID="btnremove" runat="server" Text="Delete round" OnClientClick="return sheetdelete()" /></p>
    <p><asp:Label ID="lbl_idno" runat="server" Text="Tool" /> <asp:TextBox ID="txt_idno" runat="server" />
        <asp:Button ID="btnfil_line" runat="server" Text="..." OnClientClick="return lookup(this, 'item_main_name', 'item_main_name', 'InspectionItem', 'report_type=' + Number(sheet.p.report_type), function (r) { el('txt_idno').value = r.ValueID; sheet.page = 1; sheetitems(0); })" />
        <asp:Button ID="btn_view" runat="server" Text="View" OnClientClick="sheet.page = 1; return sheetitems(0)" /></p>
    <table border="1" style="border-collapse:collapse">
        <tr><th>No.</th><th>Item no.</th><th>Item</th><th>Criteria</th><th>Result</th><th>Due date</th></tr>
        <tr id="row_0"><td><asp:Label ID="txt_seqno_0" runat="server" /></td><td><asp:Label ID="txt_id_0" runat="server" /></td>
            <td style="white-space:pre-line"><asp:Label ID="txt_standard_0" runat="server" /><br /><small class="due"></small></td>
            <td><asp:Label ID="txt_criteria_0" runat="server" /></td>
            <td><asp:Button ID="btnok_0" runat="server" Text="OK" OnClientClick="return sheetsave(this, 'OK')" /> <asp:Button ID="btnng_0" runat="server" Text="NG" OnClientClick="return sheetsave(this, 'NG')" />
                <asp:TextBox ID="txt_result_0" runat="server" Columns="8" /><asp:Button ID="btnsavereault_0" runat="server" Text="Save" OnClientClick="return sheetsave(this)" /> <span class="saved"></span></td>
            <td><asp:TextBox ID="txt_duedate_0" runat="server" Columns="10" placeholder="yyyy-mm-dd" /><asp:Button ID="btnsavedubdate_0" runat="server" Text="Save" OnClientClick="return sheetsave(this)" /></td></tr>
    </table>
    <p><asp:Button ID="btn_back" runat="server" Text="&lt; Page" OnClientClick="return sheetitems(-1)" />
        <asp:Label ID="lbl_navi" runat="server" />
        <asp:Button ID="btn_next" runat="server" Text="Page &gt;" OnClientClick="return sheetitems(1)" /></p>
    <p><asp:Label ID="lbl_notice" runat="server" Text="Notice" /> <asp:TextBox ID="txt_notice" runat="server" Columns="50" />
        <asp:Button ID="btnrequestapprove" runat="server" Text="Send round for approval" OnClientClick="return sheetsend()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script src="../Scripts/checksheet-rounds.js"></script>
</asp:Content>

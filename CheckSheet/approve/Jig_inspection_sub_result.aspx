<%@ Page Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" ClientIDMode="Static" CodeBehind="Jig_inspection_sub_result.aspx.cs" Inherits="CheckSheet.approve.Jig_inspection_sub_result" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Predictable" Text="Jig / tool check result of one machine" /></h2>
    <p>
        <asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /> <asp:Label ID="txt_lamp" runat="server" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:Label ID="txt_linename" runat="server" /> (<asp:Label ID="txt_linegroup" runat="server" />)
        <asp:Label ID="lbl_model" runat="server" Text="Model" /> <asp:Label ID="txt_model" runat="server" /> <asp:Label ID="txt_partnumber" runat="server" />
        <asp:Label ID="lbl_machine" runat="server" Text="Machine" /> <asp:Label ID="txt_machinename" runat="server" />
        Month <span id="apmonth"></span>
    </p>
    <table border="1" style="border-collapse:collapse;font-size:small">
        <tr><th>Date</th><th>No.</th><th>Item</th><th>Jig / tool</th><th>Serial</th><th>Result</th><th>Notice</th></tr>
        <tr id="aprow_0" style="display:none"><td></td><td><asp:Label ID="txt_No_0" runat="server" data-col="itemno" /></td><td><asp:Label ID="txt_Items_0" runat="server" data-col="itemname" /></td>
            <td><asp:Label ID="txt_Tool_0" runat="server" data-col="toolname" /></td><td><asp:Label ID="txt_Serial_0" runat="server" data-col="serialnumber" /></td>
            <td><asp:Label ID="txt_Result_0" runat="server" data-col="resultstatus" /></td><td><asp:Label ID="txt_Comment_0" runat="server" data-col="notice" /></td></tr>
    </table>
    <p><button type="button" onclick="apsubpage('Jig', -1)">&lt;</button> <span id="appageno"></span> <button type="button" onclick="apsubpage('Jig', 1)">&gt;</button></p>
    <p>
        <asp:Button ID="btnback" runat="server" Text="Back" OnClientClick="location = 'Jig_inspection_result'; return false" />
    </p>
    <script src="<%= ResolveUrl("~/Scripts/approve.js") %>"></script>
    <script>document.addEventListener('DOMContentLoaded', function () { apsub('Jig'); });</script>
</asp:Content>

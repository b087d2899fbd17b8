<%@ Page Title="Control chart" Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" ClientIDMode="Static" CodeBehind="Controlchart_show_sheet.aspx.cs" Inherits="CheckSheet.checkinput.Controlchart_show_sheet" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Control chart" /></h2>
    <p><asp:Label ID="lbl_line" runat="server" Text="Line" />: <asp:Label ID="txt_line" runat="server" />
        <asp:Label ID="lbl_modelno" runat="server" Text="Model" />: <asp:Label ID="txt_modelno" runat="server" />
        <asp:Label ID="lbl_machine" runat="server" Text="Machine" />: <asp:Label ID="txt_machine" runat="server" />
        <asp:Label ID="lbl_type" runat="server" Text="Item" />: <asp:Label ID="txt_type" runat="server" /></p>
    <p><asp:Label ID="lbl_doctype" runat="server" Text="n" />: <asp:Label ID="txt_doctype" runat="server" />
        <asp:Label ID="lbl_date" runat="server" Text="Date" />: <asp:Label ID="txt_date" runat="server" />
        <asp:Label ID="lbl_shift" runat="server" Text="Shift" />: <asp:Label ID="txt_shift" runat="server" />
        <asp:Label ID="lbl_lotno" runat="server" Text="Lot no." />: <asp:Label ID="txt_lotno" runat="server" /></p>
    <h3>X chart</h3><div id="chartx"></div>
    <h3>R chart</h3><div id="chartr"></div>
    <p><asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script>
        // para_fil: the check sheet's equid|report_type|partnumber|model|line|machine|lotno; point (the item) and nvalue pick the chart.
        document.addEventListener('DOMContentLoaded', function () {
            var q = new URLSearchParams(location.search), f = (q.get('para_fil') || '').split('|'), now = new Date();
            var show = { txt_modelno: f[3], txt_line: f[4], txt_machine: f[5], txt_lotno: f[6], txt_type: q.get('point'), txt_doctype: q.get('nvalue'),
                txt_date: now.toISOString().slice(0, 10), txt_shift: now.getHours() >= 8 && now.getHours() < 20 ? 'D' : 'N' };
            for (var id in show) document.getElementById(id).textContent = show[id] || '';
            ['x', 'r'].forEach(function (type) {
                callpage('XR_chart_input_check_number.aspx/get_xrchart_value', { equid: f[0], point: q.get('point') || '', nvalue: q.get('nvalue') || '', type: type },
                    function (answer) { xrchart(document.getElementById('chart' + type), answer); });
            });
        });
    </script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="../RegisterCSV.aspx.cs" Inherits="CheckSheet.RegisterCSV" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Upload CSV" /></h2>
    <h3><asp:Label ID="lbldt0" runat="server" Text="Upload (Excel, first sheet named Sheet1)" /></h3>
    <table border="1" cellspacing="0" cellpadding="4">
        <tr><th></th><th>Data</th><th>Upload page</th><th>Report</th></tr>
        <tr><td><input type="radio" name="kind" value="Upload_machine_CSV|rptMachineCSV_filter" checked /></td><td>Machine</td>
            <td><a href="Upload_machine_CSV">Upload_machine_CSV</a></td><td><a href="rptMachineCSV_filter">rptMachineCSV_filter</a></td></tr>
        <tr><td><input type="radio" name="kind" value="Upload_linegroup_CSV|rptLinegroupCSV_filter" /></td><td>Line group</td>
            <td><a href="Upload_linegroup_CSV">Upload_linegroup_CSV</a></td><td><a href="rptLinegroupCSV_filter">rptLinegroupCSV_filter</a></td></tr>
        <tr><td><input type="radio" name="kind" value="Upload-operator-CSV|rptOperatorCSV_filter" /></td><td>Operator / approver</td>
            <td><a href="Upload-operator-CSV">Upload-operator-CSV</a></td><td><a href="rptOperatorCSV_filter">rptOperatorCSV_filter</a></td></tr>
        <tr><td><input type="radio" name="kind" value="Upload_inspector_items|rptInspectionItemsCSV_filter" /></td><td>Inspection items</td>
            <td><a href="Upload_inspector_items">Upload_inspector_items</a></td><td><a href="rptInspectionItemsCSV_filter">rptInspectionItemsCSV_filter</a></td></tr>
        <tr><td><input type="radio" name="kind" value="Upload_jig_CSV|" /></td><td>Jig</td>
            <td><a href="Upload_jig_CSV">Upload_jig_CSV</a></td><td></td></tr>
    </table>
    <p><asp:Button ID="btnCSVUpload" runat="server" Text="Upload the chosen data" OnClientClick="return go(0)" /></p>
    <h3><asp:Label ID="lbldt1" runat="server" Text="Report (the line below goes to the report filter page as lamp, linename, model, partnumber)" /></h3>
    <table>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /></td>
            <td><asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lamp', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_linename" runat="server" Text="Line name" /></td>
            <td><asp:TextBox ID="txt_linename" runat="server" /> <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', where(['lamp']))" />
                <asp:TextBox ID="txt_linegroup" runat="server" style="display:none" /></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model" /></td>
            <td><asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return lookup(this, 'partnumber', 'model', 'LineGroupMaster', where(['lamp', 'linename']), function (r) { set('txt_partnumber', r.ValueID); set('txt_model', r.ValueName); })" />
                <asp:TextBox ID="txt_partnumber" runat="server" style="display:none" /></td></tr>
    </table>
    <p><asp:Button ID="btnCSVDownload" runat="server" Text="Report of the chosen data" OnClientClick="return go(1)" /></p>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    <script>
        function get(id) { return document.getElementById(id).value; }
        function set(id, v) { document.getElementById(id).value = v || ''; }
        function where(cols) {
            return cols.filter(function (c) { return get('txt_' + c); }).map(function (c) { return c + '=' + get('txt_' + c); }).join('|');
        }
        // Opens the upload page (0) or the report filter page (1) of the chosen data; the report gets the line typed above.
        function go(i) {
            var page = document.querySelector('input[name=kind]:checked').value.split('|')[i];
            if (!page) { alert('This data has no report.'); return false; }
            var q = i ? '?' + ['lamp', 'linename', 'model', 'partnumber'].map(function (c) { return c + '=' + encodeURIComponent(get('txt_' + c)); }).join('&') : '';
            location = page + q;
            return false;
        }
    </script>
</asp:Content>

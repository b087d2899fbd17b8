<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="RegisterEquipment_inspection_item.aspx.cs" Inherits="CheckSheet.setting.RegisterEquipment_inspection_item" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblhd" runat="server" ClientIDMode="Static" Text="Inspection items of an equipment" /></h2>
    <p>
        <asp:Label ID="lbl_lamp" runat="server" ClientIDMode="Static" Text="Lamp" /> <b><asp:Label ID="txt_lamp" runat="server" ClientIDMode="Static" /></b> &nbsp;
        <asp:Label ID="lbl_linename" runat="server" ClientIDMode="Static" Text="Line" /> <b><asp:Label ID="txt_linename" runat="server" ClientIDMode="Static" /></b>
        <asp:Label ID="txt_linegroup" runat="server" ClientIDMode="Static" style="display:none" /> &nbsp;
        <asp:Label ID="lbl_model" runat="server" ClientIDMode="Static" Text="Model / part" /> <b><asp:Label ID="txt_model" runat="server" ClientIDMode="Static" /></b> / <b><asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" /></b> &nbsp;
        <asp:Label ID="lbl_machine" runat="server" ClientIDMode="Static" Text="Machine" /> <b><asp:Label ID="txt_machine" runat="server" ClientIDMode="Static" /></b>
    </p>

    <h3><asp:Label ID="lblmachine" runat="server" ClientIDMode="Static" Text="Machine check items" /></h3>
    <p>
        <asp:Button ID="btnaddmachine" runat="server" ClientIDMode="Static" Text="Add machine item" OnClick="btnaddmachine_Click" /> &nbsp;
        <asp:Label ID="lbl_filter" runat="server" ClientIDMode="Static" Text="Find item" /> <asp:TextBox ID="txt_filter" runat="server" ClientIDMode="Static" />
    </p>
    <table border="1" cellspacing="0" cellpadding="2">
        <tr><th>No.</th><th>Check item</th><th>Who</th><th>Frequency</th><th>How to check</th><th>Criteria</th><th>Unit</th><th></th></tr>
        <tr id="row_0" style="display:none">
            <td><asp:TextBox ID="txt_SeqNo_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="30" data-col="RowNum" /></td>
            <td><asp:TextBox ID="txt_Item_0" runat="server" ClientIDMode="Static" ReadOnly="true" data-col="itemname" /></td>
            <td><asp:TextBox ID="txt_Who_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="90" data-col="whochecklist" /></td>
            <td><asp:TextBox ID="txt_Freq_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="60" data-col="frequency" /></td>
            <td><asp:TextBox ID="txt_How_0" runat="server" ClientIDMode="Static" ReadOnly="true" data-col="howcheck" /></td>
            <td><asp:TextBox ID="txt_Crit_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="110" data-col="criteriatext" /></td>
            <td><asp:TextBox ID="txt_Unit_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="50" data-col="unit" /></td>
            <td><asp:Button ID="edit_0" runat="server" ClientIDMode="Static" Text="Edit" UseSubmitBehavior="false" /> <asp:Button ID="del_0" runat="server" ClientIDMode="Static" Text="Delete" UseSubmitBehavior="false" /></td>
        </tr>
    </table>
    <p><button type="button" onclick="items.load('m', -1)">&lt;</button> <span id="page_m"></span> <button type="button" onclick="items.load('m', 1)">&gt;</button></p>

    <h3><asp:Label ID="lblXR" runat="server" ClientIDMode="Static" Text="X-R chart items" /></h3>
    <p><asp:Button ID="btnaddxr" runat="server" ClientIDMode="Static" Text="Add X-R item" OnClick="btnaddxr_Click" /></p>
    <table border="1" cellspacing="0" cellpadding="2">
        <tr><th>No.</th><th>Check item</th><th>Who</th><th>Frequency</th><th>How to check</th><th>Criteria</th><th>Unit</th><th></th></tr>
        <tr id="row1_0" style="display:none">
            <td><asp:TextBox ID="txt_SeqNo1_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="30" data-col="RowNum" /></td>
            <td><asp:TextBox ID="txt_Item1_0" runat="server" ClientIDMode="Static" ReadOnly="true" data-col="itemname" /></td>
            <td><asp:TextBox ID="txt_Who1_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="90" data-col="whochecklist" /></td>
            <td><asp:TextBox ID="txt_Freq1_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="60" data-col="frequency" /></td>
            <td><asp:TextBox ID="txt_How1_0" runat="server" ClientIDMode="Static" ReadOnly="true" data-col="howcheck" /></td>
            <td><asp:TextBox ID="txt_Crit1_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="110" data-col="criteriatext" /></td>
            <td><asp:TextBox ID="txt_Unit1_0" runat="server" ClientIDMode="Static" ReadOnly="true" Width="50" data-col="unit" /></td>
            <td><asp:Button ID="edit1_0" runat="server" ClientIDMode="Static" Text="Edit" UseSubmitBehavior="false" /> <asp:Button ID="del1_0" runat="server" ClientIDMode="Static" Text="Delete" UseSubmitBehavior="false" /></td>
        </tr>
    </table>
    <p><button type="button" onclick="items.load('x', -1)">&lt;</button> <span id="page_x"></span> <button type="button" onclick="items.load('x', 1)">&gt;</button></p>

    <p><asp:Button ID="btnback" runat="server" ClientIDMode="Static" Text="Back" OnClick="btnback_Click" /></p>

    <script>
        // The equipment comes from the opener's query string (RegisterEquipment's machine row) and is kept in
        // sessionStorage 'equipment' for the edit pages and for the way back from them (their Back redirects bare).
        var items;
        document.addEventListener('DOMContentLoaded', function () { items = (function () {
            var q = new URLSearchParams(location.search), eq;
            if (q.get('machineid')) {
                eq = {};
                ['lamp', 'linegroupid', 'linename', 'model', 'partnumber', 'machineid', 'machinename'].forEach(function (k) { eq[k] = q.get(k) || ''; });
                sessionStorage.setItem('equipment', JSON.stringify(eq));
            } else eq = JSON.parse(sessionStorage.getItem('equipment') || '{}');
            [['txt_lamp', 'lamp'], ['txt_linename', 'linename'], ['txt_linegroup', 'linegroupid'], ['txt_model', 'model'],
             ['txt_partnumber', 'partnumber'], ['txt_machine', 'machinename']].forEach(function (p) { document.getElementById(p[0]).textContent = eq[p[1]] || ''; });
            var page = { m: 1, x: 1 };
            var kinds = {
                m: { get: 'getdata', del: 'DeleteRow', edit: 'Machine_inspection_item_edit', tmpl: 'row_0', e: 'edit_', d: 'del_' },
                x: { get: 'getdata_xr_chart', del: 'DeleteRowXR', edit: 'XR_inspection_item_edit', tmpl: 'row1_0', e: 'edit1_', d: 'del1_' }
            };
            function load(k, step) {
                var c = kinds[k], f = document.getElementById('txt_filter').value;
                page[k] = Math.max(1, page[k] + step);
                var para = b64([eq.linegroupid, eq.linename, eq.partnumber, eq.machineid, eq.machinename, f].join('|'));
                callpage('RegisterEquipment_inspection_item.aspx/' + c.get, { parahd: para, currentpage: String(page[k]) }, function (xml) {
                    var rows = xmlrows(xml);
                    if (!rows.length && step > 0) return load(k, -1);
                    fillrows(document.getElementById(c.tmpl), rows, function (el, r) {
                        el.querySelector('[id^=' + c.e + ']').onclick = function () { location = c.edit + '?id=' + encodeURIComponent(r.inspectid); return false; };
                        el.querySelector('[id^=' + c.d + ']').onclick = function () {
                            if (confirm('Delete item "' + r.itemname + '"?'))
                                callpage('RegisterEquipment_inspection_item.aspx/' + c.del, { inspectionid: r.inspectid }, function (err) { if (err) alert(err); load(k, 0); });
                            return false;
                        };
                    });
                    document.getElementById('page_' + k).textContent = page[k];
                });
                return false;
            }
            document.getElementById('txt_filter').onkeydown = function (e) { if (e.key == 'Enter') { page.m = 1; load('m', 0); return false; } };
            load('m', 0);
            load('x', 0);
            return { load: load };
        })(); });
    </script>
</asp:Content>

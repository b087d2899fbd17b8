<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="Machine_check_item.aspx.cs" Inherits="CheckSheet.checkinput.Machine_check_item" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Machine check <asp:Label ID="lbl_grouptype" runat="server" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_checkdate" runat="server" Text="Date" /></td><td><asp:Label ID="txt_checkdate" runat="server" /></td>
            <td><asp:Label ID="lbl_inspectorid" runat="server" Text="Inspector" /></td><td><asp:Label ID="txt_inspectorid" runat="server" /></td>
            <td><asp:Label ID="lbl_inspectorname" runat="server" Text="Name" /></td><td><asp:Label ID="txt_inspectorname" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_factory" runat="server" Text="Lamp" /></td><td><asp:Label ID="txt_factory" runat="server" /></td>
            <td><asp:Label ID="lbl_process" runat="server" Text="Process" /></td><td><asp:Label ID="txt_process" runat="server" /></td>
            <td><asp:Label ID="lbl_line" runat="server" Text="Line" /></td><td><asp:Label ID="txt_line" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_doctype" runat="server" Text="Document" /></td><td><asp:Label ID="txt_doctype" runat="server" /></td>
            <td><asp:Label ID="lbl_model" runat="server" Text="Model / part" /></td><td><asp:Label ID="txt_model" runat="server" /> / <asp:Label ID="txt_partnumber" runat="server" /></td>
            <td><asp:Label ID="lbl_type" runat="server" Text="Type" /></td><td><asp:Label ID="txt_type" runat="server" /></td></tr>
    </table>
    <p><asp:Label ID="lbl_machinescan" runat="server" Text="Machine" /> <asp:TextBox ID="txt_machineid" runat="server" onchange="scanned()" />
        <asp:Button ID="btnfil_machinescan" runat="server" Text="Scan" OnClientClick="document.getElementById('txt_machineid').value = ''; document.getElementById('txt_machineid').focus(); return false;" />
        <asp:TextBox ID="txt_machinename" runat="server" ReadOnly="true" /></p>
    <p>Machines (<span style="background:#77A9F9">&nbsp;entered today&nbsp;</span> <span style="background:#E3BC08">&nbsp;not yet&nbsp;</span>):</p>
    <div>
        <div id="row_0" style="padding:6px;margin:3px;cursor:pointer;width:420px;border:1px solid #888"><asp:Label ID="txt_item_0" runat="server" /></div>
    </div>
    <p><button type="button" onclick="load(page - 1)">&lt;</button> <span id="pageno"></span> <button type="button" onclick="load(page + 1)">&gt;</button></p>
    <div id="items" style="display:none;border:1px solid #888;padding:6px;width:600px">
        <b id="itemshd"></b> <button type="button" id="btnsheet" onclick="opensheet()">Check sheet</button>
        <table id="itemrows"></table>
    </div>
    <p><asp:Button ID="btnrequestapprove" runat="server" Text="Request approval" OnClientClick="return request()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script>
        var c, page = 1, total = 0, machine;
        function txt(id) { return document.getElementById(id); }
        function load(p) {
            if (p < 1 || (p - 1) * 10 >= Math.max(total, 1)) return;
            page = p;
            txt('pageno').textContent = page + ' / ' + Math.max(1, Math.ceil(total / 10));
            callpage('Machine_check_item.aspx/getItem', { currentpage: String(page), filterstring: '', partnumber: c.partnumber || '', machineid: c.machineid || '', grouptype: c.grouptype || '' }, function (xml) {
                fillrows(txt('row_0'), xmlrows(xml), function (el, r) {
                    el.style.background = r.item_color;
                    el.querySelector('span').textContent = r.itemno + '  ' + r.itemname;
                    el.onclick = function () { items(r); };
                    if (c.machineid && r.itemno == c.machineid && !machine) items(r);
                });
            });
        }
        // The items of a machine on this document, each opening its entry page by its input type (1 = OK/NG, else a number).
        function items(r) {
            machine = r;
            txt('txt_machineid').value = r.itemno;
            txt('txt_machinename').value = r.itemname;
            txt('itemshd').textContent = 'Items of ' + r.itemno + ' ' + r.itemname;
            txt('items').style.display = '';
            var para = ctxset({ machineid: r.itemno, machinename: r.itemname, equid: r.equid });
            callpage('Machine_check_sheet.aspx/getinspectiondetail', { equid: r.equid, report_type: c.grouptype || '', currentpage: '1' }, function (xml) {
                var t = txt('itemrows');
                t.innerHTML = '';
                xmlrows(xml).filter(function (i) { return i.flagdel != '1' && i.inspection_type == '1'; }).forEach(function (i) {
                    var tr = t.insertRow(), a = document.createElement('a');
                    tr.insertCell().textContent = i.itemno;
                    a.textContent = i.itemname;
                    a.href = (i.input_type == '1' ? 'Machine_input_check_status' : 'Machine_input_check_number') + '?equid=' + encodeURIComponent(i.equid) + '&inspectid=' + encodeURIComponent(i.inspectid) + '&para=' + para;
                    tr.insertCell().appendChild(a);
                    tr.insertCell().textContent = i.input_type == '1' ? (i.criteriatext || 'OK / NG') : i.criteriamin + ' - ' + i.criteriamax + ' ' + (i.unit || '');
                });
            });
        }
        function scanned() {
            c.machineid = txt('txt_machineid').value; machine = null;
            load(1);
        }
        function opensheet() { location = reportsheets[c.grouptype || '1'] + '?para=' + ctxset({ machineid: machine.itemno, machinename: machine.itemname, equid: machine.equid }); }
        function request() {
            if (!confirm('Request approval of today\'s checks of ' + c.partnumber + '?')) return false;
            callpage('Machine_check_item.aspx/sendrequest', { partnumber: c.partnumber || '' }, function (d) { alert(d || 'Approval requested.'); load(page); });
            return false;
        }
        document.addEventListener('DOMContentLoaded', function () {
            c = ctx();
            txt('txt_checkdate').textContent = new Date().toLocaleDateString('en-CA');
            [['inspectorid', 'empid'], ['inspectorname', 'empname'], ['factory', 'lamp'], ['process', 'process'], ['line', 'line'], ['doctype', 'doctype'], ['model', 'model'],
                ['partnumber', 'partnumber'], ['type', 'type']].forEach(function (p) { txt('txt_' + p[0]).textContent = c[p[1]] || ''; });
            txt('lbl_grouptype').textContent = c.grouptype ? '(report type ' + c.grouptype + ')' : '';
            txt('txt_machineid').value = c.machineid || '';
            txt('txt_machinename').value = c.machinename || '';
            callpage('Machine_check_item.aspx/totalitem', { partnumber: c.partnumber || '', machineid: c.machineid || '', grouptype: c.grouptype || '' }, function (xml) {
                var r = xmlrows(xml)[0];
                total = r ? +r.totalitem : 0;
                load(1);
            });
        });
    </script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="Condition_check.aspx.cs" Inherits="CheckSheet.checkinput.Condition_check" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lbldt1" runat="server" Text="Check sheet: inspector, line and document" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_datetime" runat="server" Text="Date" /></td><td><asp:TextBox ID="txt_datetime" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="lbl_shift" runat="server" Text="Shift" /></td><td><asp:DropDownList ID="ddl_shift" runat="server"><asp:ListItem Value="1" Text="Day" /><asp:ListItem Value="2" Text="Night" /></asp:DropDownList></td></tr>
        <tr><td><asp:Label ID="lbl_inspectionscan" runat="server" Text="Inspector" /></td><td><asp:TextBox ID="txt_empid" runat="server" onchange="findemp()" />
            <asp:Button ID="btnfil_inspectionscan" runat="server" Text="Scan" OnClientClick="return scan('txt_empid')" />
            <asp:Button ID="btnfil_empid" runat="server" Text="..." OnClientClick="return lookup(this, 'usercode', 'username', 'Users', '', function (r) { txt('txt_empid').value = r.ValueID; findemp(); })" />
            <asp:Label ID="lbldump1" runat="server" Text="Name" /> <asp:TextBox ID="txt_empname" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /></td><td><asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lamp', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_process" runat="server" Text="Process" /></td><td><asp:TextBox ID="txt_process" runat="server" /> <asp:Button ID="btnfil_process" runat="server" Text="..." OnClientClick="return lookup(this, 'linegroupcode', 'linegroupcode', 'LineGroupMaster', where('lamp'))" /></td></tr>
        <tr><td><asp:Label ID="lbl_line" runat="server" Text="Line" /></td><td><asp:TextBox ID="txt_line" runat="server" /> <asp:Button ID="btnfil_line" runat="server" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', where('lamp'))" /></td></tr>
        <tr><td><asp:Label ID="lbl_doctype" runat="server" Text="Document" /></td><td><asp:TextBox ID="txt_doctype" runat="server" ReadOnly="true" /> <asp:Button ID="btnfil_doctype" runat="server" Text="..." OnClientClick="return docs()" />
            <asp:TextBox ID="txt_grouptype" runat="server" style="display:none" /> <select id="seldoc" style="display:none" onchange="pickdoc(this)"></select></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /></td><td><asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return pickmodel(this)" />
            <asp:TextBox ID="txt_partnumber" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="lbl_type" runat="server" Text="Inspection type" /></td><td><asp:TextBox ID="txt_type" runat="server" /> <asp:Button ID="btnfil_type" runat="server" Text="..." OnClientClick="return lookup(this, 'inspectionname', 'inspectionid', 'mst_Inspection')" /></td></tr>
    </table>
    <p><asp:Button ID="btninspection" runat="server" Text="Inspection" OnClick="btninspection_Click" OnClientClick="return inspect()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script>
        function txt(id) { return document.getElementById(id); }
        function scan(id) { txt(id).value = ''; txt(id).focus(); return false; }
        function where(col, box) { var v = txt('txt_' + (box || col)).value; return v ? '|' + col + '=' + v : ''; }
        function pickmodel(btn) {
            return lookup(btn, 'model', 'partnumber', 'LineGroupMaster', where('lamp') + where('linename', 'line'), function (r) { txt('txt_model').value = r.ValueID; txt('txt_partnumber').value = r.ValueName; });
        }
        function docs() {
            var s = txt('seldoc');
            s.innerHTML = '<option value="">(choose)</option>' + Object.keys(reportsheets).map(function (k) { return '<option value="' + k + '">' + k + ' ' + reportsheets[k].replace(/_/g, ' ') + '</option>'; }).join('');
            s.style.display = '';
            return false;
        }
        function pickdoc(s) { txt('txt_grouptype').value = s.value; txt('txt_doctype').value = s.value ? reportsheets[s.value] : ''; s.style.display = 'none'; }
        function findemp() {
            callpage('Condition_check.aspx/getempid', { empid: txt('txt_empid').value }, function (xml) {
                var r = xmlrows(xml)[0];
                txt('txt_empname').value = r ? r.empname || r.username : '';
                if (!r) alert('Inspector not found.');
            });
        }
        function inspect() {
            if (!txt('txt_empname').value) { alert('Please scan the inspector.'); return false; }
            if (!txt('txt_partnumber').value) { alert('Please choose the model / part number.'); return false; }
            if (!txt('txt_grouptype').value) { alert('Please choose the document.'); return false; }
            ctxset({ empid: txt('txt_empid').value, empname: txt('txt_empname').value, lamp: txt('txt_lamp').value, process: txt('txt_process').value, line: txt('txt_line').value,
                model: txt('txt_model').value, partnumber: txt('txt_partnumber').value, grouptype: txt('txt_grouptype').value, doctype: txt('txt_doctype').value,
                type: txt('txt_type').value, shift: txt('ddl_shift').value });
            return true;
        }
        document.addEventListener('DOMContentLoaded', function () {
            var c = ctx();
            txt('txt_datetime').value = new Date().toLocaleDateString('en-CA');
            ['empid', 'empname', 'lamp', 'process', 'line', 'model', 'partnumber', 'grouptype', 'doctype', 'type'].forEach(function (k) { if (c[k]) txt('txt_' + k).value = c[k]; });
            if (c.shift) txt('ddl_shift').value = c.shift;
        });
    </script>
</asp:Content>

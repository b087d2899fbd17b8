<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="../Machine_condition_check.aspx.cs" Inherits="CheckSheet.Machine_condition_check" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lbldt1" runat="server" Text="Machine check: inspector and machine" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_datetime" runat="server" Text="Date" /></td><td><asp:TextBox ID="txt_datetime" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /></td><td><asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lamp', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /></td><td><asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return pickmodel(this)" />
            <asp:TextBox ID="txt_partnumber" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="lbl_inspectionscan" runat="server" Text="Inspector" /></td><td><asp:TextBox ID="txt_empid" runat="server" onchange="findemp()" />
            <asp:Button ID="btnfil_inspectionscan" runat="server" Text="Scan" OnClientClick="return scan('txt_empid')" />
            <asp:Button ID="btnfil_empid" runat="server" Text="..." OnClientClick="return lookup(this, 'usercode', 'username', 'Users', '', function (r) { txt('txt_empid').value = r.ValueID; findemp(); })" />
            <asp:Label ID="lbldump1" runat="server" Text="Name" /> <asp:TextBox ID="txt_empname" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="lbl_machinescan" runat="server" Text="Machine" /></td><td><asp:TextBox ID="txt_machineid" runat="server" onchange="findmachine()" />
            <asp:Button ID="btnfil_machinescan" runat="server" Text="Scan" OnClientClick="return scan('txt_machineid')" />
            <asp:Button ID="btnfil_machine" runat="server" Text="..." OnClientClick="return lookup(this, 'machineid', 'machinename', 'MachineMaster', '', function (r) { txt('txt_machineid').value = r.ValueID; findmachine(); })" />
            <asp:Label ID="lbldump2" runat="server" Text="Name" /> <asp:TextBox ID="txt_machinename" runat="server" ReadOnly="true" /></td></tr>
        <tr><td></td><td><asp:Label ID="lbl_img" runat="server" /></td></tr>
    </table>
    <p><asp:Button ID="btninspection" runat="server" Text="Inspection" OnClick="btninspection_Click" OnClientClick="return inspect()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
        <a id="lnkselect" href="../CheckItemSelect">Other check sheets</a></p>
    <script>
        function txt(id) { return document.getElementById(id); }
        function scan(id) { txt(id).value = ''; txt(id).focus(); return false; }
        function pickmodel(btn) {
            var lamp = txt('txt_lamp').value;
            return lookup(btn, 'model', 'partnumber', 'LineGroupMaster', lamp ? 'lamp=' + lamp : '', function (r) { txt('txt_model').value = r.ValueID; txt('txt_partnumber').value = r.ValueName; });
        }
        function findemp() {
            callpage('Machine_condition_check.aspx/getempid', { empid: txt('txt_empid').value }, function (xml) {
                var r = xmlrows(xml)[0];
                txt('txt_empname').value = r ? r.empname || r.username : '';
                if (!r) alert('Inspector not found.');
            });
        }
        function findmachine() {
            callpage('Machine_condition_check.aspx/getmachine', { machineid: txt('txt_machineid').value }, function (xml) {
                var r = xmlrows(xml)[0];
                txt('txt_machinename').value = r ? r.machinename : '';
                txt('lbl_img').innerHTML = r && r.machine_piz ? '<img alt="" style="max-height:120px" src="' + r.machine_piz.replace(/"/g, '') + '" onclick="return piz(this.src)">' : '';
                if (!r) alert('Machine not found.');
            });
        }
        function inspect() {
            if (!txt('txt_empname').value) { alert('Please scan the inspector.'); return false; }
            if (!txt('txt_partnumber').value) { alert('Please choose the model / part number.'); return false; }
            ctxset({ empid: txt('txt_empid').value, empname: txt('txt_empname').value, lamp: txt('txt_lamp').value, model: txt('txt_model').value,
                partnumber: txt('txt_partnumber').value, machineid: txt('txt_machinename').value ? txt('txt_machineid').value : '', machinename: txt('txt_machinename').value, grouptype: '1', doctype: reportsheets['1'] });
            return true;
        }
        document.addEventListener('DOMContentLoaded', function () {
            var c = ctx();
            txt('txt_datetime').value = new Date().toLocaleDateString('en-CA');
            ['empid', 'empname', 'lamp', 'model', 'partnumber', 'machineid', 'machinename'].forEach(function (k) { if (c[k]) txt('txt_' + k).value = c[k]; });
            txt('lnkselect').href = '../CheckItemSelect?para=' + paraenc(c);
            txt('lnkselect').onclick = function () { if (inspect()) location = '../CheckItemSelect?para=' + ctxset({}); return false; };
            if (c.machineid) findmachine();
        });
    </script>
</asp:Content>

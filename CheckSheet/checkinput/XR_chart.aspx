<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="../XR_chart.aspx.cs" Inherits="CheckSheet.XR_chart" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lbldt1" runat="server" Text="X-R chart check: inspector and machine" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_datetime" runat="server" Text="Date" /></td><td><asp:TextBox ID="txt_datetime" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="lbl_partnumber" runat="server" Text="Part number" /></td><td><asp:TextBox ID="txt_partnumber" runat="server" />
            <asp:Button ID="btnfil_partnumber" runat="server" Text="..." OnClientClick="return lookup(this, 'partnumber', 'model', 'LineGroupMaster', '', function (r) { txt('txt_partnumber').value = r.ValueID; model = r.ValueName; })" /></td></tr>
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
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script>
        var model = '';
        function txt(id) { return document.getElementById(id); }
        function scan(id) { txt(id).value = ''; txt(id).focus(); return false; }
        // The inspector and machine are found by Machine_condition_check's page methods.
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
            if (!txt('txt_partnumber').value) { alert('Please choose the part number.'); return false; }
            if (!txt('txt_machinename').value) { alert('Please scan the machine.'); return false; }
            ctxset({ empid: txt('txt_empid').value, empname: txt('txt_empname').value, partnumber: txt('txt_partnumber').value, model: model || ctx().model || '',
                machineid: txt('txt_machineid').value, machinename: txt('txt_machinename').value });
            return true;
        }
        document.addEventListener('DOMContentLoaded', function () {
            var c = ctx();
            txt('txt_datetime').value = new Date().toLocaleDateString('en-CA');
            ['empid', 'empname', 'partnumber', 'machineid', 'machinename'].forEach(function (k) { if (c[k]) txt('txt_' + k).value = c[k]; });
        });
    </script>
</asp:Content>

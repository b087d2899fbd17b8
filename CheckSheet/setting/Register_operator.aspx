<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="setting_Register_operator.aspx.cs" Inherits="CheckSheet.setting.Register_operator" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Approver" /></h2>
    <p>
        <asp:Button ID="btnCSVUpload" runat="server" Text="Upload Excel" OnClientClick="location='Upload-operator-CSV'; return false;" />
        <asp:Button ID="btnCSVDownload" runat="server" Text="Report" OnClientClick="location='rptOperatorCSV_filter'; return false;" />
    </p>
    <table>
        <tr><td><asp:Label ID="lbl_inspectionname" runat="server" Text="Inspection type" /></td>
            <td><asp:TextBox ID="txt_inspectionname" runat="server" ReadOnly="true" />
                <asp:Button ID="btnfil_inspection" runat="server" Text="..." OnClientClick="return lookup(this, 'inspectionid', 'inspectionname', 'mst_Inspection', '', function (r) { set('txt_inspectionid', r.ValueID); set('txt_inspectionname', r.ValueName); })" />
                <asp:TextBox ID="txt_inspectionid" runat="server" style="display:none" /></td></tr>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /></td>
            <td><asp:TextBox ID="txt_lamp" runat="server" />
                <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lamp', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_linename" runat="server" Text="Line name" /></td>
            <td><asp:TextBox ID="txt_linename" runat="server" />
                <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', where(['lamp']))" />
                <asp:TextBox ID="txt_linegroup" runat="server" style="display:none" /></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model" /></td>
            <td><asp:TextBox ID="txt_model" runat="server" />
                <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return lookup(this, 'partnumber', 'model', 'LineGroupMaster', where(['lamp', 'linename']), function (r) { set('txt_partnumber', r.ValueID); set('txt_model', r.ValueName); })" />
                part number <asp:TextBox ID="txt_partnumber" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label1" runat="server" Text="Approver" /></td>
            <td><asp:TextBox ID="txt_empname" runat="server" ReadOnly="true" />
                <asp:Button ID="btnfil_empid" runat="server" Text="..." OnClientClick="return lookup(this, 'empid', 'empname', 'view_UserControl', '', function (r) { set('txt_empid', r.ValueID); set('txt_empname', r.ValueName); })" />
                user code/id <asp:TextBox ID="txt_empid" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="Authority" /></td>
            <td><asp:TextBox ID="txt_authorityname" runat="server" ReadOnly="true" />
                <asp:Button ID="btnfil_authority" runat="server" Text="..." OnClientClick="return lookup(this, 'approvalid', 'approvalname', 'mst_Approval_Level', '', function (r) { set('txt_authorityid', r.ValueID); set('txt_authorityname', r.ValueName); })" />
                <asp:TextBox ID="txt_authorityid" runat="server" style="display:none" /></td></tr>
    </table>
    <p><asp:Button ID="btnsave" runat="server" Text="Save" OnClientClick="return save()" /> <span id="saved" style="color:red"></span></p>
    <table border="1" cellspacing="0" cellpadding="3">
        <tr><th>No</th><th>Lamp</th><th>Line</th><th>Model</th><th>Code</th><th>User id</th><th>Name</th><th>Position</th><th></th></tr>
        <tr id="row_0" style="display:none;cursor:pointer" title="Edit">
            <td><asp:Label ID="txt_SeqNo_0" runat="server" data-col="RowNum" /></td>
            <td><asp:Label ID="txt_lamp_0" runat="server" data-col="lamp" /></td>
            <td><asp:Label ID="txt_linename_0" runat="server" data-col="linename" /></td>
            <td><asp:Label ID="txt_model_0" runat="server" data-col="model" /></td>
            <td><asp:Label ID="txt_usercode_0" runat="server" data-col="usercode" /></td>
            <td><asp:Label ID="txt_empid_0" runat="server" data-col="approve_userid" /></td>
            <td><asp:Label ID="txt_empname_0" runat="server" data-col="approve_username" /></td>
            <td><asp:Label ID="txt_approvelevel_0" runat="server" data-col="approve_position" /></td>
            <td><asp:Button ID="del_0" runat="server" Text="Delete" /></td>
        </tr>
    </table>
    <p><button type="button" onclick="list(-1)">&lt;</button> <span id="page"></span> <button type="button" onclick="list(1)">&gt;</button></p>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    <script>
        var page = 1;
        function get(id) { return document.getElementById(id).value; }
        function set(id, v) { document.getElementById(id).value = v || ''; }
        // "col=value" (joined by '|') for the named line fields already typed, to narrow the lookup.
        function where(cols) {
            return cols.filter(function (c) { return get('txt_' + c); }).map(function (c) { return c + '=' + get('txt_' + c); }).join('|');
        }

        function list(step) {
            callpage('Register_operator.aspx/getdata', { parahd: b64(''), currentpage: String(Math.max(1, page + step)) }, function (xml) {
                var rows = xmlrows(xml);
                if (!rows.length && step > 0) return;
                page = Math.max(1, page + step);
                document.getElementById('page').textContent = page;
                fillrows(document.getElementById('row_0'), rows, function (tr, r) {
                    tr.onclick = function () { edit(r.approve_id); };
                    tr.querySelector('input').onclick = function (e) { e.stopPropagation(); return delrow(r); };
                });
            });
        }

        function edit(id) {
            callpage('Register_operator.aspx/getdataedit', { approvelogid: id }, function (xml) {
                var r = xmlrows(xml)[0];
                if (!r) return;
                [['inspectionid', 'inspectionid'], ['inspectionname', 'inspectionname'], ['lamp', 'lamp'], ['linename', 'linename'], ['linegroup', 'linegroupid'],
                 ['model', 'model'], ['partnumber', 'partnumber'], ['empid', 'empid'], ['empname', 'empname'], ['authorityid', 'approveid'], ['authorityname', 'approvename']]
                    .forEach(function (p) { set('txt_' + p[0], r[p[1]]); });
                document.getElementById('saved').textContent = '';
            });
        }

        function save() {
            var f = [get('txt_inspectionid'), get('txt_inspectionname'), get('txt_linegroup'), get('txt_linename'), get('txt_partnumber'), get('txt_empid'),
                get('txt_empname'), get('txt_authorityid'), get('txt_authorityname'), cookie('userid'), get('txt_authorityname'), get('txt_model')];
            callpage('Register_operator.aspx/save', { parahd: b64(f.join('|')) }, function (d) {
                document.getElementById('saved').textContent = d || 'Saved.';
                list(0);
            });
            return false;
        }

        function delrow(r) {
            if (confirm('Delete approver ' + r.approve_username + ' of ' + r.linename + '?'))
                callpage('Register_operator.aspx/DeleteRow', { approvelogid: r.approve_id }, function (d) { if (d) alert(d); list(0); });
            return false;
        }

        document.addEventListener('DOMContentLoaded', function () { list(0); });
    </script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="../RegisterEquipment.aspx.cs" Inherits="CheckSheet.RegisterEquipment" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Equipment" /></h2>
    <p>
        <asp:Button ID="btnaddline" runat="server" Text="Add line" OnClick="btnaddline_Click" />
        <asp:Button ID="btnaddmachine" runat="server" Text="Add machine" OnClick="btninspection_Click" />
    </p>
    <table>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp (factory)" /></td>
            <td><asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lampid', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_linename" runat="server" Text="Line name" /></td>
            <td><asp:TextBox ID="txt_linename" runat="server" /> <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', linewhere(['lamp']))" />
                <asp:TextBox ID="txt_linegroup" runat="server" style="display:none" /></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /></td>
            <td><asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return pickmodel(this)" />
                <asp:TextBox ID="txt_partnumber" runat="server" /></td></tr>
    </table>
    <p><asp:Button ID="btnselect" runat="server" Text="Show" OnClientClick="loadmachines(0, 1); loadjigs(0, 1); return false;" /> <span id="msg"></span></p>

    <h3><asp:Label ID="lblmachine" runat="server" Text="Machines" /> <asp:Button ID="btninspection" runat="server" Text="Add machine" OnClick="btninspection_Click" /></h3>
    <table border="1" cellspacing="0" cellpadding="3">
        <tr><th>Lamp</th><th>Line group</th><th>Line name</th><th>Model</th><th>Part number</th><th>Machine no</th><th>Machine name</th><th></th></tr>
        <tr id="mrow_0" style="display:none">
            <td><asp:Label ID="txt_lamp_0" runat="server" data-col="lamp" /></td>
            <td><asp:Label ID="txt_linegroup_0" runat="server" data-col="linegroupid" /></td>
            <td><asp:Label ID="txt_linename_0" runat="server" data-col="linename" /></td>
            <td><asp:Label ID="txt_model_0" runat="server" data-col="model" /></td>
            <td><asp:Label ID="txt_partnumber_0" runat="server" data-col="partnumber" /></td>
            <td><asp:Label ID="txt_machineno_0" runat="server" data-col="machineid" /></td>
            <td><asp:Label ID="txt_machinename_0" runat="server" data-col="machinename" /></td>
            <td><asp:Button ID="add_0" runat="server" Text="Inspection items" /> <asp:Button ID="del_0" runat="server" Text="Request delete" /></td>
        </tr>
    </table>
    <p><button type="button" onclick="loadmachines(-1)">&lt;</button> page <span id="mpage">1</span> <button type="button" onclick="loadmachines(1)">&gt;</button></p>

    <h3><asp:Label ID="lbljig" runat="server" Text="Jigs" /> <asp:Button ID="btnaddjig" runat="server" Text="Add jig" OnClick="btnaddjig_Click" /></h3>
    <table border="1" cellspacing="0" cellpadding="3">
        <tr><th>Lamp</th><th>Line group</th><th>Line name</th><th>Model</th><th>Part number</th><th>Jig name</th><th>Serial</th><th>Expire date</th><th></th></tr>
        <tr id="jrow_0" style="display:none">
            <td><asp:Label ID="txt_lamp1_0" runat="server" data-col="lamp" /></td>
            <td><asp:Label ID="txt_linegroup1_0" runat="server" data-col="linegroupid" /></td>
            <td><asp:Label ID="txt_linename1_0" runat="server" data-col="linename" /></td>
            <td><asp:Label ID="txt_model1_0" runat="server" data-col="model" /></td>
            <td><asp:Label ID="txt_partnumber1_0" runat="server" data-col="partnumber" /></td>
            <td><asp:Label ID="txt_jigname_0" runat="server" data-col="toolname" /></td>
            <td><asp:Label ID="txt_serial_0" runat="server" data-col="serial" /></td>
            <td><asp:Label ID="txt_expdate_0" runat="server" data-col="expdate" /></td>
            <td><asp:Button ID="editjig_0" runat="server" Text="Edit" /> <asp:Button ID="del1_0" runat="server" Text="Delete" /></td>
        </tr>
    </table>
    <p><button type="button" onclick="loadjigs(-1)">&lt;</button> page <span id="jpage">1</span> <button type="button" onclick="loadjigs(1)">&gt;</button></p>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    <script>
        var pages = { mpage: 1, jpage: 1 };
        function val(id) { return document.getElementById(id).value.trim(); }
        function pickmodel(btn) {
            return lookup(btn, 'model', 'partnumber', 'LineGroupMaster', linewhere(['lamp', 'linename']), function (r) {
                document.getElementById('txt_model').value = r.ValueID;
                document.getElementById('txt_partnumber').value = r.ValueName;
            });
        }
        // Loads a list's page (step -1/0/1 from the shown one, or page p) into its row template; fill sets up the row's buttons.
        function loadlist(method, pager, tmpl, step, p, fill) {
            p = p || Math.max(1, pages[pager] + step);
            callpage('RegisterEquipment.aspx/' + method, { parahd: b64([val('txt_lamp'), val('txt_linename'), val('txt_model'), val('txt_partnumber')].join('|')), currentpage: String(p),
                linegroup: val('txt_linename'), partnumber: val('txt_partnumber'), userid: cookie('userid') }, function (xml) {
                var rows = xmlrows(xml);
                if (!rows.length && step > 0) return;
                document.getElementById(pager).textContent = pages[pager] = p;
                fillrows(document.getElementById(tmpl), rows, fill);
            });
        }
        function rowquery(r, names) { return '?' + names.map(function (n) { return n + '=' + encodeURIComponent(r[n] || ''); }).join('&'); }
        var machinefields = ['linegroupid', 'linename', 'partnumber', 'machineid', 'machinename', 'lamp', 'model'];
        function loadmachines(step, p) {
            loadlist('getdata_equipment', 'mpage', 'mrow_0', step, p, function (tr, r) {
                tr.querySelector('[id^=add_]').onclick = function () { location = 'RegisterEquipment_inspection_item' + rowquery(r, machinefields); return false; };
                tr.querySelector('[id^=del_]').onclick = function () { location = 'setting_Register_equipment_delete' + rowquery(r, machinefields); return false; };
            });
        }
        function loadjigs(step, p) {
            loadlist('getdata_equipment_jig', 'jpage', 'jrow_0', step, p, function (tr, r) {
                r.expire = (r.expire_date || '').slice(0, 10).replace(/-/g, '/');
                tr.querySelector('[id^=editjig_]').onclick = function () {
                    location = 'Jig_inspection_item_edit' + rowquery(r, ['lamp', 'linename', 'model', 'partnumber', 'linegroupid', 'toolname', 'serial', 'expire']);
                    return false;
                };
                tr.querySelector('[id^=del1_]').onclick = function () {
                    if (confirm('Delete jig ' + r.toolname + ' ' + r.serial + '?'))
                        callpage('RegisterEquipment.aspx/deljig', { linegroupid: r.linegroupid, partnumber: r.partnumber, toolname: r.toolname, serial: r.serial }, function (e) {
                            var msg = document.getElementById('msg');
                            msg.style.color = e ? 'red' : 'green';
                            msg.textContent = e || 'Deleted jig ' + r.toolname + ' ' + r.serial + '.';
                            loadjigs(0);
                        });
                    return false;
                };
            });
        }
        document.addEventListener('DOMContentLoaded', function () { loadmachines(0); loadjigs(0); });
    </script>
</asp:Content>

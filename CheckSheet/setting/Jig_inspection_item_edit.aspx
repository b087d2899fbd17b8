<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="Jig_inspection_item_edit.aspx.cs" Inherits="CheckSheet.setting.Jig_inspection_item_edit" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Register jig" /></h2>
    <p><asp:Button ID="btnCSVUpload" runat="server" Text="Upload Excel" OnClientClick="location='Upload_jig_CSV'; return false;" /></p>
    <table>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp (factory)" /></td>
            <td><asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lampid', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_linename" runat="server" Text="Line name" /></td>
            <td><asp:TextBox ID="txt_linename" runat="server" /> <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', linewhere(['lamp']))" />
                <asp:TextBox ID="txt_linegroup" runat="server" style="display:none" /></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /></td>
            <td><asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return pickmodel(this)" />
                <asp:TextBox ID="txt_partnumber" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_jigname" runat="server" Text="Jig name" /></td><td><asp:TextBox ID="txt_jigname" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_serial" runat="server" Text="Serial" /></td><td><asp:TextBox ID="txt_serial" runat="server" /></td></tr>
        <tr><td>Expire date</td>
            <td><input type="text" id="txt_expire" placeholder="yyyy/mm/dd" />
                <asp:ImageButton ID="imb_RDate" runat="server" AlternateText="Calendar" ImageUrl="data:image/svg+xml,%3Csvg xmlns='http://www.w3.org/2000/svg' width='20' height='20'%3E%3Crect x='2' y='4' width='16' height='14' fill='none' stroke='black'/%3E%3Cpath d='M2 8h16M6 2v4M14 2v4' stroke='black'/%3E%3C/svg%3E"
                    OnClientClick="document.getElementById('dt_expire').showPicker(); return false;" style="vertical-align:middle" />
                <input type="date" id="dt_expire" tabindex="-1" style="width:0;height:0;border:0;padding:0" onchange="document.getElementById('txt_expire').value = this.value.replace(/-/g, '/')" />
                (a Buddhist-era year, above 2500, is taken less 543)</td></tr>
    </table>
    <p><asp:Button ID="btnsave" runat="server" Text="Save" OnClientClick="return savejig()" /> <span id="msg"></span></p>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    <script>
        function val(id) { return document.getElementById(id).value.trim(); }
        // The model picked for the lamp and line gives the part number.
        function pickmodel(btn) {
            return lookup(btn, 'model', 'partnumber', 'LineGroupMaster', linewhere(['lamp', 'linename']), function (r) {
                document.getElementById('txt_model').value = r.ValueID;
                document.getElementById('txt_partnumber').value = r.ValueName;
            });
        }
        // The line group id saved with the jig: that of the lamp and model.
        function lineid(done) {
            callpage(approot + 'frmCallData.aspx/calldata', { ctl: 'txt_linegroup', colid: 'linegroupid', colname: 'partnumber', tbl: 'LineGroupMaster', currentpage: '1', pagesize: '1',
                filter: '*' + linewhere(['lamp', 'model']) }, function (xml) {
                done(document.getElementById('txt_linegroup').value = (xmlrows(xml)[0] || {}).ValueID || '');
            });
        }
        function savejig() {
            var f = ['txt_jigname', 'txt_serial', 'txt_expire', 'txt_linename', 'txt_partnumber', 'txt_lamp', 'txt_model'].map(val), msg = document.getElementById('msg');
            msg.style.color = 'red';
            if (f.indexOf('') != -1) { msg.textContent = 'Please input lamp, line name, model, part number, jig name, serial and expire date.'; return false; }
            if (!/^\d{4}\/\d{1,2}\/\d{1,2}$/.test(f[2])) { msg.textContent = 'Please input the expire date as yyyy/mm/dd.'; return false; }
            lineid(function (id) {
                callpage('Jig_inspection_item_edit.aspx/save', { parahd: b64([f[0], f[1], f[2], cookie('userid'), id, f[3], f[4], f[5], f[6]].join('|')) }, function (e) {
                    msg.style.color = e ? 'red' : 'green';
                    msg.textContent = e || 'Saved jig ' + f[0] + ' ' + f[1] + '.';
                });
            });
            return false;
        }
        // Opened from a jig row of RegisterEquipment: that jig's values.
        var q = new URLSearchParams(location.search);
        [['txt_lamp', 'lamp'], ['txt_linename', 'linename'], ['txt_model', 'model'], ['txt_partnumber', 'partnumber'], ['txt_linegroup', 'linegroupid'],
            ['txt_jigname', 'toolname'], ['txt_serial', 'serial'], ['txt_expire', 'expire']].forEach(function (p) { if (q.get(p[1])) document.getElementById(p[0]).value = q.get(p[1]); });
    </script>
</asp:Content>

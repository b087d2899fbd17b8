<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="../setting_RegisterMachine.aspx.cs" Inherits="CheckSheet.RegisterMachine" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Register machine" /></h2>
    <p>
        <asp:Button ID="btnCSVUpload" runat="server" Text="Upload Excel" OnClientClick="location='Upload_machine_CSV'; return false;" />
        <asp:Button ID="btnCSVDownload" runat="server" Text="Machine report" OnClientClick="location='rptMachineCSV_filter'; return false;" />
    </p>
    <table>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp (factory)" /></td>
            <td><asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lampid', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_linename" runat="server" Text="Line name" /></td>
            <td><asp:TextBox ID="txt_linename" runat="server" /> <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', linewhere(['lamp']))" /></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /></td>
            <td><asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return pickmodel(this)" />
                <asp:TextBox ID="txt_partnumber" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_machinename" runat="server" Text="Machine name" /></td><td><asp:TextBox ID="txt_MachineName" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_img" runat="server" Text="Photo" /></td>
            <td><input type="text" id="txt_takephoto" size="40" /> <asp:Button ID="btnfil_takephoto" runat="server" Text="Take photo" OnClientClick="return photo()" /></td></tr>
    </table>
    <p><asp:Button ID="btnsave" runat="server" Text="Save" OnClientClick="return savemachine()" /> <span id="msg"></span></p>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    <script>
        function val(id) { return document.getElementById(id).value.trim(); }
        function photo() {
            return camera('../Opencamera?model=' + encodeURIComponent(val('txt_model')) + '&station=' + encodeURIComponent(val('txt_MachineName')) + '&api=machine',
                function (p) { document.getElementById('txt_takephoto').value = p; });
        }
        function pickmodel(btn) {
            return lookup(btn, 'model', 'partnumber', 'LineGroupMaster', linewhere(['lamp', 'linename']), function (r) {
                document.getElementById('txt_model').value = r.ValueID;
                document.getElementById('txt_partnumber').value = r.ValueName;
            });
        }
        function savemachine() {
            var f = ['txt_lamp', 'txt_linename', 'txt_model', 'txt_partnumber', 'txt_MachineName'].map(val), msg = document.getElementById('msg');
            msg.style.color = 'red';
            if (f.indexOf('') != -1) { msg.textContent = 'Please input lamp, line name, model, part number and machine name.'; return false; }
            callpage('RegisterMachine.aspx/save', { parahd: b64(f.concat([cookie('userid'), val('txt_takephoto')]).join('|')) }, function (e) {
                msg.style.color = e ? 'red' : 'green';
                msg.textContent = e || 'Saved ' + f[4] + ' on ' + f[1] + ' (' + f[3] + ').';
                if (!e) document.getElementById('txt_takephoto').value = '';
            });
            return false;
        }
    </script>
</asp:Content>

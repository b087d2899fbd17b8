<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="Machine_input_check_status.aspx.cs" Inherits="CheckSheet.checkinput.Machine_input_check_status" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Machine check item (OK / NG)" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_checkitem" runat="server" Text="Item" /></td><td><asp:Label ID="txt_checkitem" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_procedure" runat="server" Text="How to check" /></td><td><asp:Label ID="txt_procedure" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_criteria" runat="server" Text="Criteria" /></td><td><asp:Label ID="txt_criteria" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_method" runat="server" Text="Method" /></td><td><asp:Label ID="txt_method" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_result" runat="server" Text="Result" /></td><td><asp:Button ID="btnok" runat="server" Text="OK" OnClientClick="return status('OK')" />
            <asp:Button ID="btnng" runat="server" Text="NG" OnClientClick="return status('NG')" /> <b id="result"></b></td></tr>
        <tr><td><asp:Label ID="lbl_notice" runat="server" Text="Notice" /></td><td><asp:TextBox ID="txt_notice" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
        <tr><td><asp:Button ID="btnfil_takephoto" runat="server" Text="Take photo" OnClientClick="return photo()" /></td><td><asp:Label ID="lbl_img" runat="server" /></td></tr>
    </table>
    <p><asp:Button ID="btnrequestapprove" runat="server" Text="Save" OnClientClick="return save()" /> <a id="lnkback" href="Machine_check_item">Back</a></p>
    <script>
        var equid, inspectid, pic = '', item = {}, result = '';
        function txt(id) { return document.getElementById(id); }
        function status(s) {
            result = s;
            txt('result').textContent = s;
            txt('result').style.color = s == 'NG' ? '#d00' : '#080';
            return false;
        }
        function showpiz(src) { txt('lbl_img').innerHTML = src ? '<img alt="" style="max-height:120px;cursor:pointer" onclick="return piz(this.src)">' : ''; if (src) txt('lbl_img').firstChild.src = src; }
        function photo() { return camera('Opencamera_takephoto1?equid=' + encodeURIComponent(equid) + '&item=' + encodeURIComponent(inspectid) + '&serial=', function (p) { pic = p; showpiz(p); }); }
        function save() {
            if (!result) { alert('Please choose OK or NG.'); return false; }
            var c = ctx(), user = c.empid || cookie('userid');
            callpage('Machine_input_check_status.aspx/save', { parahd: b64(['', equid, inspectid, item.itemname || '', '', result, txt('txt_notice').value.replace(/\|/g, '/'), user, pic].join('|')) }, function (d) {
                if (d) alert(d); else location = txt('lnkback').href;
            });
            return false;
        }
        document.addEventListener('DOMContentLoaded', function () {
            equid = query('equid'); inspectid = query('inspectid');
            txt('lnkback').href = 'Machine_check_item?para=' + (query('para') || cookie('para'));
            callpage('Machine_input_check_status.aspx/getinspectiondetail', { equid: equid, inspectionid: inspectid }, function (xml) {
                item = xmlrows(xml)[0] || {};
                txt('txt_checkitem').textContent = (item.itemno || '') + ' ' + (item.itemname || '');
                txt('txt_procedure').textContent = item.howcheck || '';
                txt('txt_criteria').textContent = item.criteriatext || '';
                txt('txt_method').textContent = item.input_method || '';
            });
            callpage('Machine_input_check_status.aspx/getdata', { parahd: b64(equid + '|' + inspectid) }, function (xml) {
                var r = xmlrows(xml)[0];
                if (!r) return;
                if (r.resultstatus) status(r.resultstatus);
                txt('txt_notice').value = r.notice || '';
                showpiz(r.insp_piz);
            });
        });
    </script>
</asp:Content>

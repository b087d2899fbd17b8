<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="../Machine_input_check_number.aspx.cs" Inherits="CheckSheet.Machine_input_check_number" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Machine check item (measured value)" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_checkitem" runat="server" Text="Item" /></td><td><asp:Label ID="txt_checkitem" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_procedure" runat="server" Text="How to check" /></td><td><asp:Label ID="txt_procedure" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_criteria" runat="server" Text="Criteria" /></td><td><asp:Label ID="txt_criteria" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_method" runat="server" Text="Method" /></td><td><asp:Label ID="txt_method" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_result" runat="server" Text="Value" /></td><td><asp:TextBox ID="txt_result" runat="server" oninput="grade()" /> <span id="unit"></span> <b id="grade"></b></td></tr>
        <tr><td><asp:Label ID="lbl_notice" runat="server" Text="Notice" /></td><td><asp:TextBox ID="txt_notice" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
        <tr><td><asp:Button ID="btnfil_takephoto" runat="server" Text="Take photo" OnClientClick="return photo()" /></td><td><asp:Label ID="lbl_img" runat="server" /></td></tr>
    </table>
    <p><asp:Button ID="btnrequestapprove" runat="server" Text="Save" OnClick="btnrequestapprove_Click" OnClientClick="return save(this)" /> <a id="lnkback" href="Machine_check_item">Back</a></p>
    <script>
        var equid, inspectid, pic = '', item = {}, saved = false;
        function txt(id) { return document.getElementById(id); }
        // OK inside criteriamin..criteriamax, else NG (an item with both 0 has no range).
        function grade() {
            var v = txt('txt_result').value.trim(), min = +item.criteriamin, max = +item.criteriamax, g = '';
            if (v && !isNaN(v) && (min || max)) g = +v < min || +v > max ? 'NG' : 'OK';
            txt('grade').textContent = g;
            txt('grade').style.color = g == 'NG' ? '#d00' : '#080';
        }
        function showpiz(src) { txt('lbl_img').innerHTML = src ? '<img alt="" style="max-height:120px;cursor:pointer" onclick="return piz(this.src)">' : ''; if (src) txt('lbl_img').firstChild.src = src; }
        function photo() { return camera('Opencamera_takephoto1?equid=' + encodeURIComponent(equid) + '&item=' + encodeURIComponent(inspectid) + '&serial=', function (p) { pic = p; showpiz(p); }); }
        function save(btn) {
            if (saved) return true;
            var v = txt('txt_result').value.trim();
            if (!v) { alert('Please input the value.'); txt('txt_result').focus(); return false; }
            var c = ctx(), user = c.empid || cookie('userid');
            callpage('Machine_input_check_number.aspx/save', { parahd: b64(['', equid, inspectid, item.itemname || '', '', v, txt('txt_notice').value.replace(/\|/g, '/'), user, pic].join('|')) }, function (d) {
                if (d) { alert(d); return; }
                saved = true;
                btn.click();
            });
            return false;
        }
        document.addEventListener('DOMContentLoaded', function () {
            equid = query('equid'); inspectid = query('inspectid');
            txt('lnkback').href = 'Machine_check_item?para=' + (query('para') || cookie('para'));
            callpage('Machine_input_check_number.aspx/getinspectiondetail', { equid: equid, inspectionid: inspectid }, function (xml) {
                item = xmlrows(xml)[0] || {};
                txt('txt_checkitem').textContent = (item.itemno || '') + ' ' + (item.itemname || '');
                txt('txt_procedure').textContent = item.howcheck || '';
                txt('txt_criteria').textContent = (item.criteriamin || '') + ' - ' + (item.criteriamax || '') + ' ' + (item.unit || '');
                txt('txt_method').textContent = item.input_method || '';
                txt('unit').textContent = item.unit || '';
                grade();
            });
            // Today's entry of the item (the OK/NG page's reader: the same type-1 record).
            callpage('Machine_input_check_status.aspx/getdata', { parahd: b64(equid + '|' + inspectid) }, function (xml) {
                var r = xmlrows(xml)[0];
                if (!r) return;
                txt('txt_result').value = r.resultvalue || r.resultstatus || '';
                txt('txt_notice').value = r.notice || '';
                showpiz(r.insp_piz);
                grade();
            });
        });
    </script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="../XR_chart_input_check_number.aspx.cs" Inherits="CheckSheet.XR_chart_input_check_number" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="X-R chart readings" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_checkitem" runat="server" Text="Item" /></td><td><asp:Label ID="txt_checkitem" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_procedure" runat="server" Text="How to check" /></td><td><asp:Label ID="txt_procedure" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_criteria" runat="server" Text="Criteria" /></td><td><asp:Label ID="txt_criteria" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_method" runat="server" Text="Method" /></td><td><asp:Label ID="txt_method" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_nvalue" runat="server" Text="n (readings per sample)" /></td><td><asp:TextBox ID="txt_nvalue" runat="server" Columns="3" />
            <asp:Button ID="btnfil_nvalue" runat="server" Text="Set" OnClientClick="return setn()" /> <asp:TextBox ID="txt_nname" runat="server" ReadOnly="true" BorderStyle="None" /></td></tr>
        <tr><td>Readings</td><td id="readings"></td></tr>
        <tr><td><asp:Label ID="lbl_notice" runat="server" Text="Notice" /></td><td><asp:TextBox ID="txt_notice" runat="server" TextMode="MultiLine" Rows="2" Columns="40" /></td></tr>
        <tr><td><asp:Button ID="btnfil_takephoto" runat="server" Text="Take photo" OnClientClick="return photo()" /></td><td><asp:Label ID="lbl_img" runat="server" /></td></tr>
    </table>
    <p><button type="button" id="btnsample" onclick="sample()">Save sample</button>
        <asp:Button ID="btnshowchart" runat="server" Text="Show chart" OnClientClick="return chart()" />
        <asp:Button ID="btnrequestapprove" runat="server" Text="Back to items" OnClick="btnrequestapprove_Click" /></p>
    <p id="msg"></p>
    <h3>X&#772; chart</h3><div id="chartx"></div>
    <h3>R chart</h3><div id="chartr"></div>
    <script>
        var equid, inspectid, pic = '', item = {}, n = 0;
        function txt(id) { return document.getElementById(id); }
        function showpiz(src) { txt('lbl_img').innerHTML = src ? '<img alt="" style="max-height:120px;cursor:pointer" onclick="return piz(this.src)">' : ''; if (src) txt('lbl_img').firstChild.src = src; }
        function photo() { return camera('Opencamera_takephoto1?equid=' + encodeURIComponent(equid) + '&item=' + encodeURIComponent(inspectid) + '&serial=', function (p) { pic = p; showpiz(p); }); }
        // n readings per sample (XR_Table_value's constants for n are checked when a sample is saved).
        function setn(done) {
            var v = txt('txt_nvalue').value.trim();
            if (!/^\d+$/.test(v) || +v < 2) { alert('Please input n (2 or more).'); return false; }
            n = +v;
            txt('txt_nname').value = n + ' readings';
            var h = '';
            for (var i = 1; i <= n; i++) h += '<input id="x' + i + '" size="6" placeholder="' + i + '"> ';
            txt('readings').innerHTML = h;
            if (typeof done == 'function') done();
            return false;
        }
        function chart() {
            ['x', 'r'].forEach(function (t) {
                callpage('XR_chart_input_check_number.aspx/get_xrchart_value', { equid: equid, point: inspectid, nvalue: String(n), type: t }, function (d) { xrchart(txt('chart' + t), d); });
            });
            return false;
        }
        // Saves one sample: the item's record of the day (average of the readings), then the readings and the chart point.
        function sample() {
            var xs = [];
            for (var i = 1; i <= n; i++) xs.push(txt('x' + i).value.trim());
            if (!n || xs.some(function (x) { return x === '' || isNaN(x); })) { alert('Please input all ' + (n || 'n') + ' readings as numbers.'); return; }
            var c = ctx(), user = c.empid || cookie('userid');
            callpage('XR_chart_input_check_number.aspx/save', { parahd: b64(['', equid, inspectid, item.itemname || '', '', xs.join('*'), txt('txt_notice').value.replace(/\|/g, '/'), user, pic].join('|')) }, function (d) {
                if (d) { alert(d); return; }
                // checkvalue_xrchart stores the readings (XR_Value) and answers "Y" when n has constants; calxrchart then adds the chart point.
                callpage('XR_chart_input_check_number.aspx/checkvalue_xrchart', { point: inspectid, nvalue: String(n), xvalue: '0', readtime: '', rvalue: '0', valuepern: xs.join('|'), pubequid: equid }, function (y) {
                    if (y != 'Y') { alert('No X-R constants for n = ' + n + '.'); return; }
                    callpage('XR_chart_input_check_number.aspx/calxrchart', { point: inspectid, nvalue: String(n), xvalue: '0', readtime: '', rvalue: '0', valuepern: '', pubequid: equid }, function () {
                        txt('msg').textContent = 'Saved sample ' + xs.join(', ') + ' (average ' + +(xs.reduce(function (a, b) { return a + +b; }, 0) / n).toFixed(4) + ').';
                        for (var i = 1; i <= n; i++) txt('x' + i).value = '';
                        chart();
                    });
                });
            });
        }
        document.addEventListener('DOMContentLoaded', function () {
            equid = query('equid'); inspectid = query('inspectid');
            callpage('XR_chart_input_check_number.aspx/getinspectiondetail', { equid: equid, inspectionid: inspectid }, function (xml) {
                item = xmlrows(xml)[0] || {};
                txt('txt_checkitem').textContent = (item.itemno || '') + ' ' + (item.itemname || '');
                txt('txt_procedure').textContent = item.howcheck || '';
                txt('txt_criteria').textContent = (item.criteriamin || '') + ' - ' + (item.criteriamax || '') + ' ' + (item.unit || '');
                txt('txt_method').textContent = item.input_method || '';
                if (+item.input_x) { txt('txt_nvalue').value = +item.input_x; setn(chart); }
            });
            callpage('XR_chart_input_check_number.aspx/getdata', { parahd: b64(equid + '|' + inspectid) }, function (xml) {
                var r = xmlrows(xml)[0];
                if (!r) return;
                txt('txt_notice').value = r.notice || '';
                showpiz(r.insp_piz);
                txt('msg').textContent = 'Today\'s average so far: ' + (r.resultvalue || '');
            });
        });
    </script>
</asp:Content>

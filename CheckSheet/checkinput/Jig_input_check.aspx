<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="Jig_input_check.aspx.cs" Inherits="CheckSheet.checkinput.Jig_input_check" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Jig check" /></h2>
    <p><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /> <asp:Label ID="txt_model" runat="server" ClientIDMode="Static" /> / <asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" /></p>
    <table border="1" style="border-collapse:collapse">
        <tr><th>Tool</th><th>Serial</th><th>Expires</th><th>Result</th><th>Photo</th></tr>
        <tr id="row_0" style="display:none">
            <td><asp:Label ID="txt_toolname_0" runat="server" ClientIDMode="Static" data-col="toolname" /></td>
            <td><asp:Label ID="txt_serialnumber_0" runat="server" ClientIDMode="Static" data-col="serial" /></td>
            <td><asp:Label ID="txt_expiredate_0" runat="server" ClientIDMode="Static" data-col="expiredate" /></td>
            <td><asp:Button ID="btnok_0" runat="server" ClientIDMode="Static" Text="OK" UseSubmitBehavior="false" /> <asp:Button ID="btnng_0" runat="server" ClientIDMode="Static" Text="NG" UseSubmitBehavior="false" /></td>
            <td><asp:Button ID="btnfil_takephoto_0" runat="server" ClientIDMode="Static" Text="Photo" UseSubmitBehavior="false" /> <a href="#" style="display:none">view</a></td>
        </tr>
    </table>
    <p><button type="button" onclick="load(-1)">&lt;</button> <span id="page"></span> <button type="button" onclick="load(1)">&gt;</button></p>
    <p><asp:Label ID="lbl_notice" runat="server" Text="Notice" /> <asp:TextBox ID="txt_notice" runat="server" ClientIDMode="Static" TextMode="MultiLine" /></p>
    <p><asp:Button ID="btnrequestapprove" runat="server" ClientIDMode="Static" Text="Request approval" OnClientClick="return send()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /> <span id="msg"></span></p>
    <input type="hidden" name="para" value="<%: Request.QueryString["para"] %>" />
    <script>
        var pn, user, page = 1, jigs = [];
        document.addEventListener('DOMContentLoaded', function () {
            pn = cookie('partnumber'); user = cookie('empid') || cookie('userid');
            document.getElementById('txt_partnumber').textContent = pn;
            document.getElementById('txt_model').textContent = cookie('model');
            load(0);
        });
        function load(step) {
            var p = Math.max(1, page + step);
            callpage('Jig_input_check.aspx/getItem', { currentpage: String(p), filterstring: pn }, function (xml) {
                var rows = xmlrows(xml);
                if (!rows.length && step > 0) return;
                page = p; jigs = rows;
                document.getElementById('page').textContent = page;
                fillrows(document.getElementById('row_0'), rows, fill);
            });
        }
        // A jig's row: today's result (getdata), OK/NG saved at once (save), its photo from the camera page.
        function fill(el, r, i) {
            var ok = el.querySelector('[id^=btnok_]'), ng = el.querySelector('[id^=btnng_]'), view = el.querySelector('a');
            function mark(st) { r.status = st; ok.style.background = st == 'OK' ? '#6c6' : ''; ng.style.background = st == 'NG' ? '#e66' : ''; }
            function shown(p) { r.piz = p; view.style.display = p ? '' : 'none'; view.onclick = function () { return piz(p); }; }
            mark(''); shown('');
            callpage('Jig_input_check.aspx/getdata', { parahd: b64([pn, r.serial, r.toolname].join('|')) }, function (xml) {
                var d = xmlrows(xml)[0];
                if (d) { mark(d.resultstatus); shown(d.insp_piz); if (d.notice) document.getElementById('txt_notice').value = d.notice; }
            });
            function save(st) {
                callpage('Jig_input_check.aspx/save', { parahd: b64(['', pn, r.serial, r.toolname, '', st, document.getElementById('txt_notice').value, user, r.piz].join('|')) },
                    function (d) { if (d) alert(d); else mark(st); });
                return false;
            }
            ok.onclick = function () { return save('OK'); };
            ng.onclick = function () { return save('NG'); };
            el.querySelector('[id^=btnfil_takephoto_]').onclick = function () {
                return camera('Opencamera_takephoto1?equid=' + encodeURIComponent(r.jigid) + '&item=' + encodeURIComponent(r.toolname) + '&serial=' + encodeURIComponent(r.serial), shown);
            };
        }
        // Request approval: the entered jigs to waiting with the notice and photo (saveall), then the mail (sendmail).
        function send() {
            var done = jigs.filter(function (r) { return r.status; }), left = done.length, notice = document.getElementById('txt_notice').value;
            if (!left) { alert('Please enter OK or NG for a jig first.'); return false; }
            done.forEach(function (r) {
                callpage('Jig_input_check.aspx/saveall', { parahd: b64([pn, r.serial, r.toolname, notice, r.piz].join('|')) }, function (d) {
                    if (d) alert(d);
                    if (--left == 0) callpage('Jig_input_check.aspx/sendmail', { partnumber: pn }, function () { document.getElementById('msg').textContent = 'Sent for approval.'; });
                });
            });
            return false;
        }
    </script>
</asp:Content>

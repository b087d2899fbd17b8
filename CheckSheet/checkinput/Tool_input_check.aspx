<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="Tool_check.aspx.cs" Inherits="CheckSheet.checkinput.Tool_check" %>
<%-- CheckItemSelect's jig/tool button opens checkinput/Tool_input_check: this is Tool_check's page, which nothing else links to. --%>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Tool check" /></h2>
    <p><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /> <asp:Label ID="txt_model" runat="server" ClientIDMode="Static" /> / <asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" /></p>
    <p><asp:Label ID="lbl_toolname" runat="server" Text="Tool / serial" /> <asp:TextBox ID="txt_toolname" runat="server" ClientIDMode="Static" ReadOnly="true" />
        <asp:TextBox ID="txt_toolno" runat="server" ClientIDMode="Static" ReadOnly="true" />
        <asp:Button ID="btnfil_type" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return jiglist(0)" /></p>
    <div id="jigs" style="display:none;border:1px solid #888;padding:4px">
        <table id="jigrows"></table>
        <button type="button" onclick="jiglist(-1)">&lt;</button> <span id="jigpage"></span> <button type="button" onclick="jiglist(1)">&gt;</button>
    </div>
    <table border="1" style="border-collapse:collapse">
        <tr><th>No.</th><th>Item</th><th>Result</th><th>Serial no.</th><th>Due date</th><th>Photo</th></tr>
        <tr id="row_0" style="display:none">
            <td><asp:Label ID="txt_seqno_0" runat="server" ClientIDMode="Static" data-col="itemno" /></td>
            <td><asp:Label ID="txt_itemname_0" runat="server" ClientIDMode="Static" data-col="itemname" /> <small data-col="criteriatext"></small></td>
            <td><asp:Button ID="btnok_0" runat="server" ClientIDMode="Static" Text="OK" UseSubmitBehavior="false" /> <asp:Button ID="btnng_0" runat="server" ClientIDMode="Static" Text="NG" UseSubmitBehavior="false" /></td>
            <td><asp:TextBox ID="txt_serialno_0" runat="server" ClientIDMode="Static" data-col="serial" /> <asp:Button ID="btnsaveserialno_0" runat="server" ClientIDMode="Static" Text="Save" UseSubmitBehavior="false" /></td>
            <td><asp:TextBox ID="txt_duedate_0" runat="server" ClientIDMode="Static" ReadOnly="true" /> <asp:Button ID="btnduedate_0" runat="server" ClientIDMode="Static" Text="Expiry" UseSubmitBehavior="false" /></td>
            <td><asp:Button ID="btnfil_takephoto_0" runat="server" ClientIDMode="Static" Text="Photo" UseSubmitBehavior="false" /> <a href="#" style="display:none">view</a></td>
        </tr>
    </table>
    <p><asp:Label ID="lbl_notice" runat="server" Text="Notice" /> <asp:TextBox ID="txt_notice" runat="server" ClientIDMode="Static" TextMode="MultiLine" /></p>
    <p><asp:Button ID="btnrequestapprove" runat="server" ClientIDMode="Static" Text="Request approval" OnClientClick="return send()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /> <span id="msg"></span></p>
    <input type="hidden" name="para" value="<%: Request.QueryString["para"] %>" />
    <script>
        var pn, model, user, page = 1, jig = null, items = [], photo = '';
        document.addEventListener('DOMContentLoaded', function () {
            // CheckItemSelect passes the check-input context (para: part, model, inspector); the jig/4M1E pages read them from cookies.
            var c = query('para') ? ctx() : {}; ['partnumber', 'model', 'empid'].forEach(function (k) { if (c[k]) document.cookie = k + '=' + encodeURIComponent(c[k]) + '; path=/'; });
            pn = cookie('partnumber'); model = cookie('model'); user = cookie('empid') || cookie('userid');
            document.getElementById('txt_partnumber').textContent = pn;
            document.getElementById('txt_model').textContent = model;
            jiglist(0);
        });
        // The jigs of the part (getItem), paged; a click picks one.
        function jiglist(step) {
            var p = Math.max(1, page + step);
            callpage('Tool_input_check.aspx/getItem', { currentpage: String(p), filterstring: pn }, function (xml) {
                var rows = xmlrows(xml), t = document.getElementById('jigrows');
                if (!rows.length && step > 0) return;
                page = p; t.innerHTML = '';
                rows.forEach(function (r) {
                    var tr = t.insertRow();
                    [r.toolname, r.serial, r.expiredate].forEach(function (v) { tr.insertCell().textContent = v; });
                    tr.style.cursor = 'pointer';
                    tr.onclick = function () { pick(r); };
                });
                document.getElementById('jigpage').textContent = page;
                document.getElementById('jigs').style.display = 'block';
            });
            return false;
        }
        // A jig's check items (getsubdata) with today's results (getresultdata) and its own row of today (getdata).
        function pick(r) {
            jig = r;
            document.getElementById('jigs').style.display = 'none';
            document.getElementById('txt_toolname').value = r.toolname;
            document.getElementById('txt_toolno').value = r.serial;
            callpage('Tool_input_check.aspx/getsubdata', { id: r.jigid }, function (xml) {
                items = xmlrows(xml);
                fillrows(document.getElementById('row_0'), items, fill);
                callpage('Tool_input_check.aspx/getresultdata', { toolname: r.toolname }, function (xml) {
                    xmlrows(xml).forEach(function (d) { items.forEach(function (it) { if (it.inspectid == d.inspectid) it.mark(d.resultstatus); }); });
                });
            });
            callpage('Tool_input_check.aspx/getdata', { parahd: b64([pn, r.serial, r.toolname].join('|')) }, function (xml) {
                var d = xmlrows(xml)[0];
                if (d) { document.getElementById('txt_notice').value = d.notice; photo = d.insp_piz; }
            });
        }
        function fill(el, r, i) {
            var ok = el.querySelector('[id^=btnok_]'), ng = el.querySelector('[id^=btnng_]'), view = el.querySelector('a'), serial = el.querySelector('[id^=txt_serialno_]');
            r.mark = function (st) { r.status = st; ok.style.background = st == 'OK' ? '#6c6' : ''; ng.style.background = st == 'NG' ? '#e66' : ''; };
            function shown(p) { r.piz = p; view.style.display = p ? '' : 'none'; view.onclick = function () { return piz(p); }; }
            r.mark(''); shown('');
            function save(st) {
                if (!st) { alert('Please enter OK or NG first.'); return false; }
                callpage('Tool_input_check.aspx/savedetail', { parahd: b64(['', pn, serial.value, jig.toolname, model, r.itemno, r.howcheck, st, user, r.piz].join('|')) },
                    function (d) { if (d) alert(d); else r.mark(st); });
                return false;
            }
            ok.onclick = function () { return save('OK'); };
            ng.onclick = function () { return save('NG'); };
            el.querySelector('[id^=btnsaveserialno_]').onclick = function () { return save(r.status); };
            el.querySelector('[id^=btnduedate_]').onclick = function () { el.querySelector('[id^=txt_duedate_]').value = jig.expiredate; return false; };
            el.querySelector('[id^=btnfil_takephoto_]').onclick = function () {
                return camera('Opencamera_takephoto1?equid=' + encodeURIComponent(jig.jigid) + '&item=' + encodeURIComponent(r.inspectid) + '&serial=' + encodeURIComponent(jig.serial), shown);
            };
        }
        // Request approval: the jig's own result (NG if an item is NG) with the notice (save), its items to waiting (saveall), the mail (sendmail).
        function send() {
            var done = items.filter(function (r) { return r.status; }), notice = document.getElementById('txt_notice').value;
            if (!jig || !done.length) { alert('Please enter OK or NG for an item first.'); return false; }
            var st = done.some(function (r) { return r.status == 'NG'; }) ? 'NG' : 'OK', p = done.map(function (r) { return r.piz; }).filter(String)[0] || photo;
            callpage('Tool_input_check.aspx/save', { parahd: b64(['', pn, jig.serial, jig.toolname, '', st, notice, user, p].join('|')) }, function (d) {
                if (d) return alert(d);
                callpage('Tool_input_check.aspx/saveall', { parahd: b64([pn, model, user, '', notice, p].join('|')) }, function () {
                    callpage('Tool_input_check.aspx/sendmail', { partnumber: pn }, function () { document.getElementById('msg').textContent = 'Sent for approval.'; });
                });
            });
            return false;
        }
    </script>
</asp:Content>

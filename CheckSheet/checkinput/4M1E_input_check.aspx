<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="_4M1E_input_check.aspx.cs" Inherits="CheckSheet.checkinput._4M1E_input_check" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="4M1E change point" /></h2>
    <p><asp:Label ID="lbl_model" runat="server" Text="Model / part number" /> <asp:Label ID="txt_model" runat="server" ClientIDMode="Static" /> / <asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" />
        &nbsp; Machine <input id="txt_machine" readonly="readonly" /> <button type="button" id="btnfil_machine" onclick="return machinelist(this)">...</button></p>
    <p><asp:Label ID="lbl_typename" runat="server" Text="Change point" /> <asp:TextBox ID="txt_typeno" runat="server" ClientIDMode="Static" ReadOnly="true" Width="60" />
        <asp:TextBox ID="txt_typename" runat="server" ClientIDMode="Static" ReadOnly="true" />
        <asp:Button ID="btnfil_type" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'itemno', 'itemname', 'InspectionItem', main4m1e, picktype)" /></p>
    <p><asp:Label ID="lbl_detail" runat="server" Text="Detail of the change" /><br /><asp:TextBox ID="txt_detail" runat="server" ClientIDMode="Static" TextMode="MultiLine" Columns="60" /></p>
    <p><asp:Label ID="lbl_lot" runat="server" Text="Lot no." /> <asp:TextBox ID="txt_lot" runat="server" ClientIDMode="Static" />
        <asp:Label ID="lbl_orderqty" runat="server" Text="Order qty" /> <asp:TextBox ID="txt_orderqty" runat="server" ClientIDMode="Static" Width="60" />
        <asp:Label ID="lbl_wasteqty" runat="server" Text="Waste qty" /> <asp:TextBox ID="txt_wasteqty" runat="server" ClientIDMode="Static" Width="60" /></p>
    <table border="1" style="border-collapse:collapse">
        <tr><th>No.</th><th>Check item</th><th>Result</th></tr>
        <tr id="row_0" style="display:none">
            <td><asp:Label ID="txt_seqno_0" runat="server" ClientIDMode="Static" data-col="itemno" /></td>
            <td><asp:Label ID="txt_items_0" runat="server" ClientIDMode="Static" data-col="itemname" /></td>
            <td><asp:Button ID="btnok_0" runat="server" ClientIDMode="Static" Text="OK" UseSubmitBehavior="false" /> <asp:Button ID="btnng_0" runat="server" ClientIDMode="Static" Text="NG" UseSubmitBehavior="false" /></td>
        </tr>
    </table>
    <p><asp:Label ID="lbl_result1" runat="server" Text="Result 1" /> <asp:Button ID="btnok1" runat="server" ClientIDMode="Static" Text="OK" OnClientClick="return result(1, 'OK')" /> <asp:Button ID="btnng1" runat="server" ClientIDMode="Static" Text="NG" OnClientClick="return result(1, 'NG')" />
        <asp:Label ID="lbl_actioncase1" runat="server" Text="Action" /> <asp:TextBox ID="txt_actioncase1" runat="server" ClientIDMode="Static" Columns="40" /></p>
    <p><asp:Label ID="lbl_result2" runat="server" Text="Result 2" /> <asp:Button ID="btnok2" runat="server" ClientIDMode="Static" Text="OK" OnClientClick="return result(2, 'OK')" /> <asp:Button ID="btnng2" runat="server" ClientIDMode="Static" Text="NG" OnClientClick="return result(2, 'NG')" />
        Action <asp:TextBox ID="txt_actioncase2" runat="server" ClientIDMode="Static" Columns="40" /></p>
    <p><asp:Label ID="lbl_notice" runat="server" Text="Notice" /> <asp:TextBox ID="txt_notice" runat="server" ClientIDMode="Static" TextMode="MultiLine" /></p>
    <p><asp:Button ID="btnfil_takephoto" runat="server" ClientIDMode="Static" Text="Photo" OnClientClick="return photo()" /> <asp:Label ID="lbl_img" runat="server" ClientIDMode="Static" /></p>
    <p><asp:Button ID="btnsave" runat="server" ClientIDMode="Static" Text="Save" OnClientClick="return save(false)" />
        <asp:Button ID="btnrequestapprove" runat="server" ClientIDMode="Static" Text="Request approval" OnClientClick="return save(true)" OnClick="btnrequestapprove_Click" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /> <span id="msg"></span></p>
    <input type="hidden" name="para" value="<%: Request.QueryString["para"] %>" />
    <script>
        var q = new URLSearchParams(location.search), pn, model, user, machine, idrefno = q.get('idrefno') || '', res = { 1: '', 2: '' }, pizpath = '', subs = [], sent = false;
        function val(id) { return document.getElementById(id).value; }
        function set(id, v) { document.getElementById(id).value = v || ''; }
        document.addEventListener('DOMContentLoaded', function () {
            pn = cookie('partnumber'); model = cookie('model'); user = cookie('empid') || cookie('userid'); machine = q.get('machineid') || cookie('machineid');
            document.getElementById('txt_partnumber').textContent = pn;
            document.getElementById('txt_model').textContent = model;
            set('txt_machine', machine);
            if (idrefno) callpage('4M1E_input_check.aspx/getdata', { parahd: b64([pn, q.get('itemno'), idrefno].join('|')) }, function (xml) {
                var d = xmlrows(xml)[0];
                if (!d) return;
                set('txt_typeno', d.itemno); set('txt_typename', d.itemname); set('txt_detail', d.detailchangepoint); set('txt_lot', d.lotno);
                set('txt_orderqty', d.orderqty); set('txt_wasteqty', d.wasteqty); set('txt_actioncase1', d.action1); set('txt_actioncase2', d.action2); set('txt_notice', d.notice);
                result(1, d.result1); result(2, d.result2); shown(d.insp_piz);
                loadsubs();
            });
        });
        function machinelist(btn) {
            return lookup(btn, 'machineid', 'machinename', 'MachineMaster', 'machineid in EquipmentList.partnumber=' + pn,
                function (r) { machine = r.ValueID; set('txt_machine', machine); document.cookie = 'machineid=' + encodeURIComponent(machine) + '; path=/'; });
        }
        var main4m1e = 'inspection_type=4|itemno not like=%.%';
        function picktype(r) { set('txt_typeno', r.ValueID); set('txt_typename', r.ValueName); loadsubs(); }
        function result(n, st) {
            res[n] = st || '';
            document.getElementById('btnok' + n).style.background = st == 'OK' ? '#6c6' : '';
            document.getElementById('btnng' + n).style.background = st == 'NG' ? '#e66' : '';
            return false;
        }
        function shown(p) {
            pizpath = p || '';
            var l = document.getElementById('lbl_img');
            l.innerHTML = pizpath ? '<a href="#">view photo</a>' : '';
            if (pizpath) l.firstChild.onclick = function () { return piz(pizpath); };
        }
        function photo() { return camera('Opencamera_takephoto1?equid=' + encodeURIComponent(machine) + '&item=' + encodeURIComponent(val('txt_typeno')) + '&serial=' + encodeURIComponent(pn), shown); }
        // The check items of the change point (getsubdata) with what was entered for them (getdata_sub); each OK/NG is saved at once (savedetail).
        function loadsubs() {
            callpage('4M1E_input_check.aspx/getsubdata', { id: val('txt_typeno'), model: model }, function (xml) {
                subs = xmlrows(xml);
                fillrows(document.getElementById('row_0'), subs, function (el, r) {
                    var ok = el.querySelector('[id^=btnok_]'), ng = el.querySelector('[id^=btnng_]');
                    r.mark = function (st) { r.status = st; ok.style.background = st == 'OK' ? '#6c6' : ''; ng.style.background = st == 'NG' ? '#e66' : ''; };
                    function save(st) {
                        callpage('4M1E_input_check.aspx/savedetail', { parahd: b64(['', pn, user, val('txt_notice'), model, r.itemno, r.itemname, st, user, machine].join('|')) },
                            function (d) { if (d) alert(d); else r.mark(st); });
                        return false;
                    }
                    r.mark('');
                    ok.onclick = function () { return save('OK'); };
                    ng.onclick = function () { return save('NG'); };
                });
                if (idrefno) callpage('4M1E_input_check.aspx/getdata_sub', { parahd: b64([pn, val('txt_typeno'), idrefno].join('|')) }, function (xml) {
                    xmlrows(xml).forEach(function (d) { subs.forEach(function (r) { if (r.itemno == d.itemno) r.mark(d.resultstatus); }); });
                });
            });
        }
        // Save (save), and for the request also mark it and mail the approver (saverequest), then back to CheckItemSelect.
        function save(request) {
            if (sent) return true;
            if (!val('txt_typeno') || !res[1]) { alert('Please choose the change point and enter result 1.'); return false; }
            var f = ['', pn, val('txt_typeno'), val('txt_typename'), val('txt_detail'), user, res[1], val('txt_actioncase1'), res[2], val('txt_actioncase2'),
                val('txt_notice'), user, pizpath, val('txt_lot'), val('txt_orderqty'), val('txt_wasteqty'), machine];
            callpage('4M1E_input_check.aspx/save', { parahd: b64(f.join('|')) }, function (d) {
                if (d) return alert(d);
                if (!request) { document.getElementById('msg').textContent = 'Saved.'; return; }
                callpage('4M1E_input_check.aspx/saverequest', { parahd: b64(f.join('|')) }, function (d) {
                    if (d) return alert(d);
                    sent = true;
                    document.getElementById('btnrequestapprove').click();
                });
            });
            return false;
        }
    </script>
</asp:Content>

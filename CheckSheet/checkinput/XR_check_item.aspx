<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="XR_check_item.aspx.cs" Inherits="CheckSheet.checkinput.XR_check_item" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="X-R chart check items" /></h2>
    <table>
        <tr><td><asp:Label ID="lbl_checkdate" runat="server" Text="Date" /></td><td><asp:Label ID="txt_checkdate" runat="server" /></td>
            <td><asp:Label ID="lbl_model" runat="server" Text="Model / part" /></td><td><asp:Label ID="txt_model" runat="server" /> / <asp:Label ID="txt_partnumber" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_machine" runat="server" Text="Machine" /></td><td><asp:Label ID="txt_machine" runat="server" /></td>
            <td><asp:Label ID="lbl_inspector" runat="server" Text="Inspector" /></td><td><asp:Label ID="txt_inspector" runat="server" /></td></tr>
    </table>
    <p>Items (<span style="background:#77A9F9">&nbsp;entered today&nbsp;</span> <span style="background:#F8183D">&nbsp;NG&nbsp;</span> <span style="background:#E3BC08">&nbsp;due, not yet&nbsp;</span>):</p>
    <div>
        <div id="row_0" style="padding:6px;margin:3px;cursor:pointer;width:420px;border:1px solid #888"><asp:Label ID="txt_item_0" runat="server" /></div>
    </div>
    <p><button type="button" onclick="load(page - 1)">&lt;</button> <span id="pageno"></span> <button type="button" onclick="load(page + 1)">&gt;</button></p>
    <p><asp:Button ID="btnrequestapprove" runat="server" Text="Request approval" OnClientClick="return request()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script>
        var c, page = 1, total = 0;
        function txt(id) { return document.getElementById(id); }
        function load(p) {
            if (p < 1 || (p - 1) * 10 >= Math.max(total, 1)) return;
            page = p;
            txt('pageno').textContent = page + ' / ' + Math.max(1, Math.ceil(total / 10));
            var para = ctxset({});
            callpage('XR_check_item.aspx/getItem', { currentpage: String(page), filterstring: '', partnumber: c.partnumber || '', machineid: c.machineid || '' }, function (xml) {
                fillrows(txt('row_0'), xmlrows(xml), function (el, r) {
                    el.style.background = r.item_color || '';
                    el.querySelector('span').textContent = r.itemno + '  ' + r.itemname;
                    el.onclick = function () { location = 'XR_chart_input_check_number?equid=' + encodeURIComponent(r.equid) + '&inspectid=' + encodeURIComponent(r.inspectid) + '&para=' + para; };
                });
            });
        }
        function request() {
            if (!confirm('Request approval of today\'s X-R checks of ' + c.partnumber + '?')) return false;
            callpage('XR_check_item.aspx/sendrequest', { partnumber: c.partnumber || '' }, function (d) { alert(d || 'Approval requested.'); load(page); });
            return false;
        }
        document.addEventListener('DOMContentLoaded', function () {
            c = ctx();
            txt('txt_checkdate').textContent = new Date().toLocaleDateString('en-CA');
            txt('txt_model').textContent = c.model || '';
            txt('txt_partnumber').textContent = c.partnumber || '';
            txt('txt_machine').textContent = (c.machineid || '') + ' ' + (c.machinename || '');
            txt('txt_inspector').textContent = (c.empid || '') + ' ' + (c.empname || '');
            callpage('XR_check_item.aspx/totalitem', { partnumber: c.partnumber || '', machineid: c.machineid || '' }, function (xml) {
                var r = xmlrows(xml)[0];
                total = r ? +r.totalitem : 0;
                load(1);
            });
        });
    </script>
</asp:Content>

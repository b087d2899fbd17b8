<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="4M1E_check_item.aspx.cs" Inherits="CheckSheet.checkinput._4M1E_check_item" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="4M1E change points of today" /></h2>
    <p><asp:Label ID="lblmachine" runat="server" ClientIDMode="Static" />
        <asp:Button ID="btninspection" runat="server" Text="New change point" OnClick="btninspection_Click" /></p>
    <table border="1" style="border-collapse:collapse">
        <tr><th>Lamp</th><th>Line</th><th>Model</th><th>Date</th><th>Machine</th><th>Type</th><th>Ref.</th><th></th></tr>
        <tr id="row_0" style="display:none">
            <td><asp:Label ID="txt_lamp_0" runat="server" ClientIDMode="Static" data-col="lamp" /></td>
            <td><asp:Label ID="txt_linename_0" runat="server" ClientIDMode="Static" data-col="linename" /></td>
            <td><asp:Label ID="txt_model_0" runat="server" ClientIDMode="Static" data-col="model" /></td>
            <td><asp:Label ID="txt_date_0" runat="server" ClientIDMode="Static" /></td>
            <td><asp:Label ID="txt_machinename_0" runat="server" ClientIDMode="Static" data-col="machinename" /></td>
            <td><asp:Label ID="txt_type_0" runat="server" ClientIDMode="Static" data-col="item_main_name" /></td>
            <td><asp:Label ID="txt_idrefno_0" runat="server" ClientIDMode="Static" data-col="idrefno" /></td>
            <td><asp:Button ID="add_0" runat="server" ClientIDMode="Static" Text="Open" UseSubmitBehavior="false" /></td>
        </tr>
    </table>
    <p><button type="button" onclick="load(-1)">&lt;</button> <span id="page"></span> <button type="button" onclick="load(1)">&gt;</button></p>
    <p><asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <input type="hidden" name="para" value="<%: Request.QueryString["para"] %>" />
    <script>
        var model, machine, page = 1;
        document.addEventListener('DOMContentLoaded', function () {
            // CheckItemSelect passes the check-input context (para: part, model, inspector); the jig/4M1E pages read them from cookies.
            var c = query('para') ? ctx() : {}; ['partnumber', 'model', 'empid'].forEach(function (k) { if (c[k]) document.cookie = k + '=' + encodeURIComponent(c[k]) + '; path=/'; });
            model = cookie('model'); machine = cookie('machineid');
            document.getElementById('lblmachine').textContent = 'Model ' + model + (machine ? ', machine ' + machine : '');
            load(0);
        });
        // Today's tasks of the model (getdata_task, date dd-MM-yyyy), 10 a page; Open continues one in 4M1E_input_check.
        function load(step) {
            var p = Math.max(1, page + step), t = new Date(), d = ('0' + t.getDate()).slice(-2) + '-' + ('0' + (t.getMonth() + 1)).slice(-2) + '-' + t.getFullYear();
            callpage('4M1E_check_item.aspx/getdata_task', { machine: machine, model: model, date: d, currentpage: String(p), userid: cookie('userid') }, function (xml) {
                var rows = xmlrows(xml);
                if (!rows.length && step > 0) return;
                page = p;
                document.getElementById('page').textContent = page;
                fillrows(document.getElementById('row_0'), rows, function (el, r) {
                    el.querySelector('[id^=txt_date_]').textContent = r.date + ' ' + r.time;
                    el.querySelector('[id^=add_]').onclick = function () {
                        location = '4M1E_input_check?para=' + encodeURIComponent(document.getElementsByName('para')[0].value) + '&idrefno=' + encodeURIComponent(r.idrefno)
                            + '&itemno=' + encodeURIComponent(r.item_main_no) + '&machineid=' + encodeURIComponent(r.machineid);
                        return false;
                    };
                });
            });
        }
    </script>
</asp:Content>

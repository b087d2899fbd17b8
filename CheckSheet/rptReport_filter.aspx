<%@ Page Language="C#" MasterPageFile="~/SiteMaster.Master" AutoEventWireup="true" CodeBehind="rptReport_filter.aspx.cs" Inherits="CheckSheet.rptReport_filter" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <asp:Panel ID="Panel1" runat="server" ClientIDMode="Static">
        <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Static" Text="Check sheet report" /></h2>
        <table>
            <tr><td><asp:Label ID="lbl_lamp" runat="server" ClientIDMode="Static" Text="Lamp" /></td>
                <td><asp:TextBox ID="txt_lamp" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_lamp" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'lamp', 'lamp', 'LineGroupMaster')" /></td></tr>
            <tr><td><asp:Label ID="lbl_linename" runat="server" ClientIDMode="Static" Text="Line" /></td>
                <td><asp:TextBox ID="txt_linename" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_linename" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', linewhere(['lamp']))" /></td></tr>
            <tr><td><asp:Label ID="lbl_model" runat="server" ClientIDMode="Static" Text="Model / part" /></td>
                <td><asp:TextBox ID="txt_model" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_model" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'partnumber', 'model', 'LineGroupMaster', linewhere(['lamp', 'linename']), function (r) { txt_model.value = r.ValueName; txt_partnumber.value = r.ValueID; })" />
                    <asp:TextBox ID="txt_partnumber" runat="server" ClientIDMode="Static" /></td></tr>
            <tr><td><asp:Label ID="lbl_month" runat="server" ClientIDMode="Static" Text="Month / year" /></td>
                <td><asp:DropDownList ID="txt_checkmonth" runat="server" ClientIDMode="Static" onchange="weeks()" /> / <asp:DropDownList ID="txt_checkyear" runat="server" ClientIDMode="Static" onchange="weeks()" />
                    <asp:Label ID="lbl_week" runat="server" ClientIDMode="Static" Text="Week" /> <asp:DropDownList ID="ddl_week" runat="server" ClientIDMode="Static" /></td></tr>
            <tr><td><asp:Label ID="lbltype" runat="server" ClientIDMode="Static" Text="Check sheet" /></td>
                <td><asp:DropDownList ID="ddl_type" runat="server" ClientIDMode="Static"><asp:ListItem Value="" Text="(all)" /></asp:DropDownList>
                    <asp:DropDownList ID="ddlxrchart" runat="server" ClientIDMode="Static"><asp:ListItem Value="" Text="Check items" /><asp:ListItem Value="Y" Text="X-R chart items" /></asp:DropDownList></td></tr>
        </table>
        <p><asp:Button ID="btnshow" runat="server" ClientIDMode="Static" Text="Show" OnClientClick="return show()" />
           <asp:Button ID="btnreload" runat="server" ClientIDMode="Static" Text="Clear" OnClientClick="location = 'rptReport_filter'; return false;" /></p>
        <p><a href="rpt4MCSV_filter">4M1E change point report</a> &nbsp; <a href="Mainmenu">Main menu</a></p>
    </asp:Panel>
    <script>
        function weeks() {
            callpage('rptReport_filter.aspx/getweek', { year: txt_checkyear.value, month: txt_checkmonth.value }, function (xml) {
                ddl_week.length = 0;
                ddl_week.add(new Option('(all)', ''));
                xmlrows(xml).forEach(function (r) { ddl_week.add(new Option(r.weektext + ' (week ' + r.weekid + ' of the year)', r.weektext)); });
            });
        }
        function pick(ddl) { return ddl.value ? ddl.options[ddl.selectedIndex].text : ''; }
        function show() {
            var q = { lamp: txt_lamp.value, linename: txt_linename.value, model: txt_model.value, partnumber: txt_partnumber.value, type: ddl_type.value, xr: ddlxrchart.value };
            var words = [['Lamp', q.lamp], ['Line', q.linename], ['Model', q.model], ['Part', q.partnumber], ['Month', txt_checkmonth.value + '/' + txt_checkyear.value],
                ['Week', ddl_week.value], ['Check sheet', pick(ddl_type)], ['', pick(ddlxrchart)]].filter(function (w) { return w[1]; }).map(function (w) { return (w[0] + ' ' + w[1]).trim(); });
            q.item = words.join('  ');
            window.open('rptReport?' + Object.keys(q).map(function (k) { return k + '=' + encodeURIComponent(q[k].trim()); }).join('&'));
            return false;
        }
        document.addEventListener('DOMContentLoaded', function () {
            Object.keys(reportsheets).forEach(function (k) { ddl_type.add(new Option(reportsheets[k].replace(/_/g, ' '), k)); });
            weeks();
        });
    </script>
</asp:Content>

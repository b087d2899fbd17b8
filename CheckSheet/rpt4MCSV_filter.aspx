<%@ Page Language="C#" MasterPageFile="~/SiteMaster.Master" AutoEventWireup="true" CodeBehind="rpt4MCSV_filter.aspx.cs" Inherits="CheckSheet.rpt4MCSV_filter" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <asp:Panel ID="Panel1" runat="server" ClientIDMode="Static">
        <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Static" Text="4M1E change point report" /></h2>
        <table>
            <tr><td><asp:Label ID="lbl_lamp" runat="server" ClientIDMode="Static" Text="Lamp" /></td>
                <td><asp:TextBox ID="txt_lamp" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_lamp" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'lamp', 'lamp', 'LineGroupMaster')" /></td></tr>
            <tr><td><asp:Label ID="lbl_linename" runat="server" ClientIDMode="Static" Text="Line" /></td>
                <td><asp:TextBox ID="txt_linename" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_linename" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', linewhere(['lamp']))" />
                    <asp:TextBox ID="txt_linegroup" runat="server" ClientIDMode="Static" style="display:none" /></td></tr>
            <tr><td><asp:Label ID="lbl_model" runat="server" ClientIDMode="Static" Text="Model / part" /></td>
                <td><asp:TextBox ID="txt_model" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_model" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'partnumber', 'model', 'LineGroupMaster', linewhere(['lamp', 'linename']), function (r) { txt_model.value = r.ValueName; txt_partnumber.value = r.ValueID; })" />
                    <asp:TextBox ID="txt_partnumber" runat="server" ClientIDMode="Static" /></td></tr>
            <tr><td><asp:Label ID="Label1" runat="server" ClientIDMode="Static" Text="Machine" /></td>
                <td><asp:TextBox ID="txt_MachineName" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_machine" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'machineid', 'machinename', 'MachineMaster', machinewhere(), function (r) { txt_MachineID.value = r.ValueID; txt_MachineName.value = r.ValueName; })" />
                    <asp:TextBox ID="txt_MachineID" runat="server" ClientIDMode="Static" ReadOnly="true" Width="60" /></td></tr>
            <tr><td>Date from</td>
                <td><input type="date" id="txt_RDate" /> <asp:ImageButton ID="imb_RDate" runat="server" ClientIDMode="Static" AlternateText="Pick" ImageUrl="data:image/svg+xml,%3Csvg xmlns='http://www.w3.org/2000/svg' width='16' height='16'%3E%3Crect x='1' y='3' width='14' height='12' fill='none' stroke='black'/%3E%3Cline x1='1' y1='6' x2='15' y2='6' stroke='black'/%3E%3C/svg%3E" OnClientClick="txt_RDate.showPicker(); return false;" />
                    to <input type="date" id="txt_RDate1" /> <asp:ImageButton ID="imb_RDate1" runat="server" ClientIDMode="Static" AlternateText="Pick" ImageUrl="data:image/svg+xml,%3Csvg xmlns='http://www.w3.org/2000/svg' width='16' height='16'%3E%3Crect x='1' y='3' width='14' height='12' fill='none' stroke='black'/%3E%3Cline x1='1' y1='6' x2='15' y2='6' stroke='black'/%3E%3C/svg%3E" OnClientClick="txt_RDate1.showPicker(); return false;" /></td></tr>
        </table>
        <p><asp:Button ID="btnshow" runat="server" ClientIDMode="Static" Text="Show" OnClientClick="return show()" />
           <asp:Button ID="btnreload" runat="server" ClientIDMode="Static" Text="Clear" OnClientClick="location = 'rpt4MCSV_filter'; return false;" /></p>
        <p><a href="rptReport_filter">Check sheet report</a> &nbsp; <a href="Mainmenu">Main menu</a></p>
    </asp:Panel>
    <script>
        // The machines of the chosen part (through EquipmentList).
        function machinewhere() {
            var p = txt_partnumber.value.trim();
            return p ? 'machineid in EquipmentList.partnumber=' + p : '';
        }
        function show() {
            if (!txt_MachineName.value.trim()) txt_MachineID.value = '';
            var q = { lamp: txt_lamp.value, linename: txt_linename.value, model: txt_model.value, partnumber: txt_partnumber.value, machineid: txt_MachineID.value,
                datefrom: txt_RDate.value, dateto: txt_RDate1.value };
            var words = [['Lamp', q.lamp], ['Line', q.linename], ['Model', q.model], ['Part', q.partnumber], ['Machine', txt_MachineName.value],
                ['From', q.datefrom], ['To', q.dateto]].filter(function (w) { return w[1].trim(); }).map(function (w) { return w[0] + ' ' + w[1].trim(); });
            q.item = words.join('  ');
            window.open('rpt4MCSV?' + Object.keys(q).map(function (k) { return k + '=' + encodeURIComponent(q[k].trim()); }).join('&'));
            return false;
        }
    </script>
</asp:Content>

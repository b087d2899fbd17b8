<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="rptInspectionItemsCSV_filter.aspx.cs" Inherits="CheckSheet.setting.rptInspectionItemsCSV_filter" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <asp:Panel ID="Panel1" runat="server" ClientIDMode="Static">
        <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Static" Text="Inspection item report" /></h2>
        <table>
            <tr><td><asp:Label ID="lbl_lamp" runat="server" ClientIDMode="Static" Text="Lamp" /></td>
                <td><asp:TextBox ID="txt_lamp" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_lamp" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'lamp', 'lamp', 'LineGroupMaster')" /></td></tr>
            <tr><td><asp:Label ID="lbl_linename" runat="server" ClientIDMode="Static" Text="Line" /></td>
                <td><asp:TextBox ID="txt_linename" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_linename" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster', linewhere(['lamp']))" />
                    <asp:TextBox ID="txt_linegroup" runat="server" ClientIDMode="Static" style="display:none" /></td></tr>
            <tr><td><asp:Label ID="lbl_model" runat="server" ClientIDMode="Static" Text="Model / part" /></td>
                <td><asp:TextBox ID="txt_model" runat="server" ClientIDMode="Static" /> <asp:Button ID="btnfil_model" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'partnumber', 'model', 'LineGroupMaster', linewhere(['lamp', 'linename']), function (r) { txt_model.value = r.ValueName; txt_partnumber.value = r.ValueID; })" />
                    <asp:TextBox ID="txt_partnumber" runat="server" ClientIDMode="Static" /></td></tr>
        </table>
        <p><asp:Button ID="btnshow" runat="server" ClientIDMode="Static" Text="Show" OnClientClick="return show()" />
           <asp:Button ID="btnreload" runat="server" ClientIDMode="Static" Text="Clear" OnClientClick="return clearall()" /></p>
        <p><a href="../Mainmenu">Main menu</a></p>
    </asp:Panel>
    <script>
        function show() {
            var filter = linewhere(['lamp', 'linename', 'model', 'partnumber']);
            window.open('rptInspectionItemsCSV?filter=' + encodeURIComponent(filter) + '&item=' + encodeURIComponent(txt_linename.value.trim() + '|' + txt_model.value.trim()));
            return false;
        }
        // The line that RegisterCSV's report button passes (?lamp=&linename=&model=&partnumber=).
        new URLSearchParams(location.search).forEach(function (v, k) { var e = document.getElementById('txt_' + k); if (e) e.value = v; });
        function clearall() {
            ['lamp', 'linename', 'linegroup', 'model', 'partnumber'].forEach(function (k) { document.getElementById('txt_' + k).value = ''; });
            return false;
        }
    </script>
</asp:Content>

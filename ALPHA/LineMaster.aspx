<%@ Page Title="Lines" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="LineMaster.cs" Inherits="ALPHA.LineMaster" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Lines</h2>
    <p><asp:Button ID="btnnew" runat="server" Text="New line" OnClientClick="newRow(); return false;" /> <span id="msg"></span></p>
    <asp:Panel ID="Panel1" runat="server">
        <table>
            <tr><th>ID</th><th>Line No</th><th>Line name</th><th></th></tr>
            <tr id="row_0" style="display:none">
                <td><asp:TextBox ID="txt_ID_0" runat="server" ReadOnly="true" Width="40" /></td>
                <td><asp:TextBox ID="txt_LineNo_0" runat="server" /></td>
                <td><asp:TextBox ID="txt_LineName_0" runat="server" /></td>
                <td><asp:Button ID="btnsave_0" runat="server" Text="Save" OnClientClick="saveLine(this); return false;" /></td>
            </tr>
        </table>
    </asp:Panel>
    <script>
        function saveLine(button) {
            var f = rowFields(button);
            callPage('LineMaster.aspx/Save', { paradt: toBase64([f[0].value, f[1].value, f[2].value].join('|')) }, function (msg) {
                var ok = /^(\d+)OK$/.exec(msg);
                if (ok) f[0].value = ok[1];
                document.getElementById('msg').textContent = ok ? 'Saved ' + f[1].value + '.' : msg;
            });
        }
        callPage('LineMaster.aspx/GetDataDetail', {}, function (xml) {
            xmlRows(xml).forEach(function (l) {
                var f = newRow();
                f[0].value = l.id; f[1].value = l.line_no; f[2].value = l.line_name || '';
            });
        });
    </script>
</asp:Content>

<%@ Page Title="Users" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="User.aspx.cs" Inherits="ALPHA.UserMaster" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Users</h2>
    <p><asp:Button ID="btnnew" runat="server" Text="New user" OnClientClick="newRow(); return false;" /> <span id="msg"></span></p>
    <asp:Panel ID="Panel1" runat="server">
        <table>
            <tr><th>No</th><th>User ID</th><th>Password</th><th>Name</th><th>Line</th><th>Leader</th><th>Status</th><th></th></tr>
            <tr id="row_0" style="display:none">
                <td><asp:TextBox ID="txt_SeqNo_0" runat="server" ReadOnly="true" Width="40" /></td>
                <td><asp:TextBox ID="txt_UserID_0" runat="server" /></td>
                <td><asp:TextBox ID="txt_Password_0" runat="server" /></td>
                <td><asp:TextBox ID="txt_Name_0" runat="server" /></td>
                <td><asp:DropDownList ID="ddl_LineNo_0" runat="server"><asp:ListItem Value="" /></asp:DropDownList></td>
                <td><asp:DropDownList ID="ddl_Leader_0" runat="server"><asp:ListItem Value="false" Text="No" /><asp:ListItem Value="true" Text="Yes" /></asp:DropDownList></td>
                <td><asp:DropDownList ID="ddl_Act_0" runat="server"><asp:ListItem Value="0" Text="Active" /><asp:ListItem Value="1" Text="Inactive" /></asp:DropDownList></td>
                <td><asp:Button ID="btnsave_0" runat="server" Text="Save" OnClientClick="saveUser(this); return false;" /></td>
            </tr>
        </table>
    </asp:Panel>
    <script>
        function saveUser(button) {
            var f = rowFields(button);
            var paradt = ['save', f[1].value, f[2].value, f[3].value, f[4].value, f[5].value, f[6].value].join('|');
            callPage('UserMaster.aspx/Save', { paradt: toBase64(paradt) }, function (msg) {
                document.getElementById('msg').textContent = msg || 'Saved ' + f[1].value + '.';
            });
        }
        callPage('UserMaster.aspx/getLineNo', {}, function (xml) {
            var ddl = document.getElementById('row_0').querySelector('select');
            xmlRows(xml).forEach(function (l) { ddl.add(new Option(l.line_no + ' ' + l.line_name, l.line_no)); });
            callPage('UserMaster.aspx/GetDataDetail', {}, function (xml) {
                xmlRows(xml).forEach(function (u) {
                    var f = newRow();
                    f[0].value = u.seqno; f[1].value = u.userid; f[2].value = u.password; f[3].value = u.name || '';
                    f[4].value = u.line_no || ''; f[5].value = String(u.leader == 'true' || u.leader == '1'); f[6].value = u.status;
                });
            });
        });
    </script>
</asp:Content>

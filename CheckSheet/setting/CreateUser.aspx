<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../CreateUser.aspx.cs" Inherits="CheckSheet.CreateUser" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - User</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>User <asp:Label ID="lbluserid" runat="server" /> <asp:Label ID="lblfullname" runat="server" /> (<asp:Label ID="lblposition" runat="server" />)</p>
        <h2>User</h2>
        <table>
            <tr><td>Code</td><td><asp:TextBox ID="txtCode" runat="server" onchange="finduser()" /> (an existing code shows its user)</td></tr>
            <tr><td>User name</td><td><asp:TextBox ID="txtUserName" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td>Password again</td><td><asp:TextBox ID="txtRePassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>Surname</td><td><asp:TextBox ID="txtSurname" runat="server" /></td></tr>
            <tr><td>Position</td><td><asp:TextBox ID="txtPosition" runat="server" /></td></tr>
            <tr><td>Email</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="admin" runat="server" Text="Administrator" /></td></tr>
        </table>
        <p>
            <asp:Button ID="btnOK" runat="server" Text="Save" OnClientClick="return saveuser('0')" />
            <asp:Button ID="btnReject" runat="server" Text="Delete" OnClientClick="return confirm('Delete this user?') && saveuser('1')" />
            <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
        </p>
        <p><asp:Label ID="lblError" runat="server" ForeColor="Red" /></p>
    </form>
    <script src="../Scripts/checksheet.js"></script>
    <script>
        var boxes = ['txtUserName', 'txtPassword', 'txtRePassword', 'txtName', 'txtSurname', 'txtPosition', 'txtEmail'];
        function box(id) { return document.getElementById(id); }
        function say(text) { box('lblError').textContent = text; }

        // Shows the user of the typed code (CreateUser.getdata), or empty fields for a new one. The password boxes stay
        // empty: saving an existing user with no password keeps its password.
        function finduser() {
            callpage('CreateUser.aspx/getdata', { code: box('txtCode').value }, function (xml) {
                var r = xmlrows(xml)[0] || {};
                var cols = [r.username, '', '', r.firstname, r.lastname, r.position, r.emailaddress];
                boxes.forEach(function (id, i) { box(id).value = cols[i] || ''; });
                box('admin').checked = r.usertype == 'A';
                say(r.usercode ? '' : 'New user');
            });
        }

        // Saves the user (type '1' deletes it: flagdel).
        function saveuser(type) {
            if (box('txtPassword').value != box('txtRePassword').value) { say('The passwords do not match.'); return false; }
            callpage('CreateUser.aspx/saveuser', { username: box('txtUserName').value, password: box('txtPassword').value, repassword: box('txtRePassword').value,
                name: box('txtName').value, surname: box('txtSurname').value, position: box('txtPosition').value, email: box('txtEmail').value,
                code: box('txtCode').value, useridcreate: cookie('userid'), type: type, admintype: box('admin').checked ? 'Y' : 'N' }, function (d) {
                say(d ? d : type == '1' ? 'Deleted.' : 'Saved.');
            });
            return false;
        }
    </script>
</body>
</html>

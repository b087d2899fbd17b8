<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="CheckSheet.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Login</title>
    <style>.cssalert { color: red; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h2>Check Sheet</h2>
        <p>User name <asp:TextBox ID="txtUserName" runat="server" /></p>
        <p>Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
        <p>
            <asp:Button ID="btnOK" runat="server" Text="Login" OnClick="btnOK_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            <asp:Button ID="btnChange" runat="server" Text="Change password" OnClick="btnChange_Click" />
        </p>
        <asp:Label ID="lblError" runat="server" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_default.aspx.cs" Inherits="ALPHA._default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ALPHA - Login</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>ALPHA</h2>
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

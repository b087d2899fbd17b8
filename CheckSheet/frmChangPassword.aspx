<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="frmChangPassword.aspx.cs" Inherits="CheckSheet.frmChangPassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Change password</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Change password: <%: Request.QueryString["key"] %></h2>
        <p>Current password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
        <p>New password <asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></p>
        <p>
            <asp:Button ID="btnOK" runat="server" Text="Change" OnClick="btnOK_Click" />
            <a href="Default">Back</a>
        </p>
        <asp:Label ID="lblError" runat="server" />
    </form>
</body>
</html>

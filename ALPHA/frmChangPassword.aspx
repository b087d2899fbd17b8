<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="frmChangPassword.aspx.cs" Inherits="ALPHA.frmChangPassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ALPHA - Change password</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Change password: <%: Request.QueryString["key"] %></h2>
        <p>Current password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
        <p>New password <asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></p>
        <p>
            <asp:Button ID="btnOK" runat="server" Text="Change" OnClick="btnOK_Click" />
            <a href="Default.aspx">Back</a>
        </p>
        <asp:Label ID="lblError" runat="server" />
    </form>
</body>
</html>

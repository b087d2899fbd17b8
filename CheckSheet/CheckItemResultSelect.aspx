<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CheckItemResultSelect.aspx.cs" Inherits="CheckSheet.CheckItemResultSelect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Check result</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>User <asp:Label ID="lbluserid" runat="server" /> <asp:Label ID="lblfullname" runat="server" /> (<asp:Label ID="lblposition" runat="server" />)</p>
        <h2>Check result</h2>
        <p><asp:Button ID="btnmcc" runat="server" Text="Machine check result" OnClick="btnmcc_Click" /></p>
        <p><asp:Button ID="btnxr" runat="server" Text="X-R chart result" OnClick="btnxr_Click" /></p>
        <p><asp:Button ID="btnjcc" runat="server" Text="Jig / tool check result" OnClick="btnjcc_Click" /></p>
        <p><asp:Button ID="btn4m1e" runat="server" Text="4M1E check result" OnClick="btn4m1e_Click" /></p>
        <p><asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    </form>
    <script src="Scripts/checksheet.js"></script>
</body>
</html>

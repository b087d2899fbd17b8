<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CheckItemSelect.aspx.cs" Inherits="CheckSheet.CheckItemSelect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Check sheet</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>User <asp:Label ID="lbluserid" runat="server" /> <asp:Label ID="lblfullname" runat="server" /> (<asp:Label ID="lblposition" runat="server" />)</p>
        <h2>Check sheet</h2>
        <p><asp:Button ID="btnmcc" runat="server" Text="Machine check" OnClick="btnmcc_Click" /></p>
        <p><asp:Button ID="btnxr" runat="server" Text="X-R chart check" OnClick="btnxr_Click" /></p>
        <p><asp:Button ID="btnjcc" runat="server" Text="Jig / tool check" OnClick="btnjcc_Click" /></p>
        <p><asp:Button ID="btn4m1e" runat="server" Text="4M1E check" OnClick="btn4m1e_Click" /></p>
        <p><asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    </form>
    <script src="Scripts/checksheet.js"></script>
</body>
</html>

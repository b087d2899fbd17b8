<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../Menusetting.aspx.cs" Inherits="CheckSheet.Menusetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Master setting</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>User <asp:Label ID="lbluserid" runat="server" /> <asp:Label ID="lblfullname" runat="server" /> (<asp:Label ID="lblposition" runat="server" />)</p>
        <h2>Master setting</h2>
        <p><asp:Button ID="btnsetting0" runat="server" Text="Equipment" OnClick="btnsetting0_Click" /></p>
        <p><asp:Button ID="btnsetting1" runat="server" Text="Line" OnClick="btnsetting1_Click" /></p>
        <p><asp:Button ID="btnsetting2" runat="server" Text="Machine" OnClick="btnsetting2_Click" /></p>
        <p><asp:Button ID="btnsetting3" runat="server" Text="Holiday calendar" OnClick="btnsetting3_Click" /></p>
        <p><asp:Button ID="btnsetting4" runat="server" Text="Upload CSV" OnClick="btnsetting4_Click" /></p>
        <p><asp:Button ID="btnsetting5" runat="server" Text="Approver" OnClick="btnsetting5_Click" /></p>
        <p><asp:Button ID="btnsetting6" runat="server" Text="User" OnClick="btnsetting6_Click" /></p>
        <p><asp:Button ID="btnsetting7" runat="server" Text="Setup" OnClick="btnsetting7_Click" /></p>
        <p><asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    </form>
    <script src="../Scripts/checksheet.js"></script>
</body>
</html>

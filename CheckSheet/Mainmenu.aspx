<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Mainmenu.aspx.cs" Inherits="CheckSheet.Mainmenu" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Main menu</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>User <asp:Label ID="lbluserid" runat="server" /> <asp:Label ID="lblfullname" runat="server" /> (<asp:Label ID="lblposition" runat="server" />)</p>
        <h2>Main menu</h2>
        <p><asp:Button ID="btninput" runat="server" Text="Check input" OnClientClick="location='checkinput/Machine_condition_check'; return false;" /></p>
        <p><asp:Button ID="btnresult" runat="server" Text="Check result" OnClientClick="location='CheckItemResultSelect'; return false;" /></p>
        <p><asp:Button ID="btnmaster" runat="server" Text="Master setting" OnClientClick="location='setting/Menusetting'; return false;" style="display:none" /></p>
        <p><asp:Button ID="btnreport" runat="server" Text="Report" OnClientClick="location='rptReport_filter'; return false;" /></p>
        <p><asp:Button ID="btnlogout" runat="server" Text="Logout" OnClick="btnlogout_Click" /></p>
    </form>
    <script src="Scripts/checksheet.js"></script>
    <script>
        callpage('Mainmenu.aspx/getadmin_data', { username: cookie('username') }, function (d) { if (d == 'A') document.getElementById('btnmaster').style.display = ''; });
    </script>
</body>
</html>

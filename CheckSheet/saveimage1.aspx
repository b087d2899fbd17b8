<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="saveimage1.aspx.cs" Inherits="CheckSheet.saveimage1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Save photo</title>
</head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>

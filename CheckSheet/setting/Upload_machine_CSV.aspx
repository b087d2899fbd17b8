<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Upload_machine_CSV.aspx.cs" Inherits="CheckSheet.setting.Upload_machine_CSV" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Upload machines</title>
</head>
<body>
    <form id="form1" runat="server">
        <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
        <h2>Upload machines</h2>
        <p><asp:Label ID="lbl_upload" runat="server" Text="Choose the Excel file (.xls, data on Sheet1): it is uploaded and imported at once." /></p>
        <p><ajaxToolkit:AsyncFileUpload ID="AsyncFileUpload2" runat="server" OnUploadedComplete="AsyncFileUpload1_UploadComplete" onchange="this.form.submit()" /></p>
        <p><a href="RegisterCSV">Back</a></p>
    </form>
</body>
</html>

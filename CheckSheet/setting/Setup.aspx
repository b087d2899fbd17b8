<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="../Setup.aspx.cs" Inherits="CheckSheet.Setup" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <asp:Panel ID="Panel1" runat="server">
        <h2><asp:Label ID="lblPageName" runat="server" Text="Setup" /></h2>
        <p><asp:Label ID="lbl_docnostart" runat="server" Text="Document no. start" /> <asp:TextBox ID="txt_docnostart" runat="server" ClientIDMode="Static" /></p>
        <p><asp:Label ID="lbl_hostip" runat="server" Text="Host (links in mail)" /> <asp:TextBox ID="txt_hostip" runat="server" ClientIDMode="Static" /></p>
        <p><asp:Label ID="lbl_smtpaddress" runat="server" Text="SMTP server" /> <asp:TextBox ID="txt_smtpaddress" runat="server" ClientIDMode="Static" /></p>
        <p><asp:Label ID="lbl_port" runat="server" Text="Port" /> <asp:TextBox ID="txt_port" runat="server" ClientIDMode="Static" /></p>
        <p><asp:Label ID="lbl_email" runat="server" Text="E-mail (sender and login)" /> <asp:TextBox ID="txt_email" runat="server" ClientIDMode="Static" /></p>
        <p><asp:Label ID="lbl_password" runat="server" Text="Password" /> <asp:TextBox ID="txt_password" runat="server" ClientIDMode="Static" TextMode="Password" /></p>
        <p><asp:Label ID="lblError" runat="server" ClientIDMode="Static" /></p>
        <asp:Label ID="lbl_repassword" runat="server" />
        <asp:Button ID="btnsave" runat="server" Text="Save" OnClientClick="return setupsave()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    </asp:Panel>
    <script>
        var setupfields = ['txt_hostip', 'txt_smtpaddress', 'txt_email', 'txt_password', 'txt_port'];
        function setupvalue(id) { return document.getElementById(id).value; }
        document.addEventListener('DOMContentLoaded', function () {
            callpage('Setup.aspx/getdata', {}, function (d) {
                d.split('|').slice(1).forEach(function (v, i) { document.getElementById(setupfields[i]).value = v; });
            });
        });
        function setupsave() {
            callpage('Setup.aspx/save', { docno: setupvalue('txt_docnostart'), hostip: setupvalue('txt_hostip'), smtp: setupvalue('txt_smtpaddress'),
                email: setupvalue('txt_email'), password: setupvalue('txt_password'), port: setupvalue('txt_port') }, function (d) {
                document.getElementById('lblError').textContent = d || 'Saved.';
            });
            return false;
        }
    </script>
</asp:Content>

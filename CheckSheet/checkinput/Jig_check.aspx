<%@ Page Language="C#" MasterPageFile="~/checkinput/CheckInput.master" AutoEventWireup="true" CodeBehind="../Jig_check.aspx.cs" Inherits="CheckSheet.Jig_check" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lbldt1" runat="server" Text="Jig check" /></h2>
    <p><asp:Label ID="lbl_datetime" runat="server" Text="Date" /> <asp:TextBox ID="txt_datetime" runat="server" ClientIDMode="Static" ReadOnly="true" /></p>
    <p><asp:Label ID="lbl_partnumber" runat="server" Text="Part number" /> <asp:TextBox ID="txt_partnumber" runat="server" ClientIDMode="Static" />
        <asp:Button ID="btnfil_partnumber" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'partnumber', 'model', 'LineGroupMaster', '', pickpart)" /></p>
    <p><asp:Label ID="lbl_inspectionscan" runat="server" Text="Inspector" /> <asp:TextBox ID="txt_empid" runat="server" ClientIDMode="Static" />
        <asp:Button ID="btnfil_inspectionscan" runat="server" Text="Scan" OnClientClick="document.getElementById('txt_empid').focus(); return false;" />
        <asp:Button ID="btnfil_empid" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'usercode', 'username', 'Users', '', pickemp)" />
        <asp:Label ID="lbldump1" runat="server" Text="Name" /> <asp:TextBox ID="txt_empname" runat="server" ClientIDMode="Static" ReadOnly="true" /></p>
    <p><asp:Label ID="lbl_img" runat="server" ClientIDMode="Static" /></p>
    <p><asp:Button ID="btninspection" runat="server" Text="Inspection" OnClientClick="return go()" OnClick="btninspection_Click" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" /></p>
    <script>
        var model = '';
        document.addEventListener('DOMContentLoaded', function () {
            document.getElementById('txt_datetime').value = new Date().toLocaleString('en-GB');
            document.getElementById('txt_partnumber').onchange = function () { pickpart({ ValueID: this.value, ValueName: '' }); };
        });
        function pickpart(r) {
            document.getElementById('txt_partnumber').value = r.ValueID;
            model = r.ValueName;
            callpage('Jig_check.aspx/getequ', { partnumber: r.ValueID }, function (xml) {
                var p = xmlrows(xml)[0], img = document.getElementById('lbl_img');
                img.innerHTML = '';
                if (p && p.equ_piz) { var i = document.createElement('img'); i.src = p.equ_piz; i.style.maxWidth = '320px'; img.appendChild(i); }
            });
        }
        function pickemp(r) { document.getElementById('txt_empid').value = r.ValueID; document.getElementById('txt_empname').value = r.ValueName; }
        // The part and the inspector go to the jig pages in cookies (partnumber as the login sets it).
        function go() {
            var pn = document.getElementById('txt_partnumber').value, e = document.getElementById('txt_empid').value;
            if (!pn || !e) { alert('Please enter the part number and the inspector.'); return false; }
            document.cookie = 'partnumber=' + encodeURIComponent(pn) + '; path=/';
            document.cookie = 'model=' + encodeURIComponent(model) + '; path=/';
            document.cookie = 'empid=' + encodeURIComponent(e) + '; path=/';
            return true;
        }
    </script>
</asp:Content>

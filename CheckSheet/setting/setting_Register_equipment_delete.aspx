<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="setting_Register_equipment_delete.aspx.cs" Inherits="CheckSheet.setting.Register_equipment_delete" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Request to delete an equipment" /></h2>
    <p><asp:Label ID="lbl_lamp" runat="server" Text="Factory (LAMP)" />: <asp:Label ID="txt_lamp" runat="server" ClientIDMode="Static" /></p>
    <p><asp:Label ID="lbl_linename" runat="server" Text="Line group" />: <asp:Label ID="txt_linename" runat="server" ClientIDMode="Static" /></p>
    <p><asp:Label ID="lbl_model" runat="server" Text="Model / part number" />: <asp:Label ID="txt_model" runat="server" ClientIDMode="Static" /> / <asp:Label ID="txt_partnumber" runat="server" ClientIDMode="Static" /></p>
    <p><asp:Label ID="lbl_machine" runat="server" Text="Machine" />: <asp:Label ID="txt_machine" runat="server" ClientIDMode="Static" /></p>
    <p><asp:Label ID="lbl_notice" runat="server" Text="Notice" /><br /><asp:TextBox ID="txt_notice" runat="server" ClientIDMode="Static" TextMode="MultiLine" /></p>
    <p id="sent"></p>
    <asp:Button ID="btnrequestapprove" runat="server" Text="Request approval" OnClientClick="return requestdelete()" />
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    <script>
        // Opened from the equipment list as ?linegroupid=&linename=&machineid=&machinename=&partnumber=&lamp=&model=
        var q = new URLSearchParams(location.search);
        [['txt_lamp', 'lamp'], ['txt_linename', 'linename'], ['txt_model', 'model'], ['txt_partnumber', 'partnumber'], ['txt_machine', 'machinename']].forEach(function (p) {
            document.getElementById(p[0]).textContent = q.get(p[1]) || '';
        });
        function requestdelete() {
            var para = [q.get('linegroupid'), q.get('linename'), q.get('machineid'), q.get('machinename'), q.get('partnumber'),
                document.getElementById('txt_notice').value, q.get('lamp'), q.get('model')];
            callpage('setting_Register_equipment_delete.aspx/sendmail', { parahd: b64(para.join('|')) }, function () {
                document.getElementById('sent').textContent = 'The request was mailed to the approver.';
            });
            return false;
        }
    </script>
</asp:Content>

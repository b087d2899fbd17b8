<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="../setting_RegisterLine.aspx.cs" Inherits="CheckSheet.RegisterLine" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Register line" /></h2>
    <p>
        <asp:Button ID="btnCSVUpload" runat="server" Text="Upload Excel" OnClientClick="location='Upload_linegroup_CSV'; return false;" />
        <asp:Button ID="btnCSVDownload" runat="server" Text="Line report" OnClientClick="location='rptLinegroupCSV_filter'; return false;" />
    </p>
    <table>
        <tr><td><asp:Label ID="lbl_lamp" runat="server" Text="Lamp (factory)" /></td>
            <td><asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return lookup(this, 'lamp', 'lampid', 'LineGroupMaster')" /></td></tr>
        <tr><td><asp:Label ID="lbl_linename" runat="server" Text="Line name" /></td>
            <td><asp:TextBox ID="txt_linename" runat="server" /><asp:TextBox ID="txt_linegroup" runat="server" style="display:none" /></td></tr>
        <tr><td><asp:Label ID="lbl_model" runat="server" Text="Model" /></td><td><asp:TextBox ID="txt_model" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_partnumber" runat="server" Text="Part number" /></td><td><asp:TextBox ID="txt_partnumber" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbl_img" runat="server" Text="Photo" /></td>
            <td><input type="text" id="txt_takephoto" size="40" /> <asp:Button ID="btnfil_takephoto" runat="server" Text="Take photo" OnClientClick="return photo()" /></td></tr>
    </table>
    <p><asp:Button ID="btnsave" runat="server" Text="Save" OnClientClick="return saveline()" /> <span id="msg"></span></p>
    <table border="1" cellspacing="0" cellpadding="3">
        <tr><th>No</th><th>Lamp</th><th>Line group</th><th>Line name</th><th>Model</th><th>Part number</th><th></th></tr>
        <tr id="row_0" style="display:none">
            <td><asp:Label ID="txt_SeqNo_0" runat="server" data-col="RowNum" /></td>
            <td><asp:Label ID="txt_Lamp_0" runat="server" data-col="lamp" /></td>
            <td><asp:Label ID="txt_LineGroup_0" runat="server" data-col="linegroupcode" /></td>
            <td><asp:Label ID="txt_LineName_0" runat="server" data-col="linename" /></td>
            <td><asp:Label ID="txt_Model_0" runat="server" data-col="model" /></td>
            <td><asp:Label ID="txt_PartNumber_0" runat="server" data-col="partnumber" /></td>
            <td><asp:Button ID="del1_0" runat="server" Text="Delete" /></td>
        </tr>
    </table>
    <p><button type="button" onclick="loadlines(-1)">&lt;</button> page <span id="pageno">1</span> <button type="button" onclick="loadlines(1)">&gt;</button></p>
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    <script>
        var pageno = 1;
        function val(id) { return document.getElementById(id).value.trim(); }
        function photo() {
            return camera('../Opencamera?model=' + encodeURIComponent(val('txt_model')) + '&station=' + encodeURIComponent(val('txt_linename')) + '&api=line',
                function (p) { document.getElementById('txt_takephoto').value = p; });
        }
        function loadlines(step) {
            var p = Math.max(1, pageno + step);
            callpage('RegisterLine.aspx/getdata', { parahd: b64(''), currentpage: String(p) }, function (xml) {
                var rows = xmlrows(xml);
                if (!rows.length && step > 0) return;
                pageno = p;
                document.getElementById('pageno').textContent = p;
                fillrows(document.getElementById('row_0'), rows, function (tr, r) {
                    tr.querySelector('input[type=submit]').onclick = function () {
                        if (confirm('Delete line ' + r.linename + ' / ' + r.model + ' / ' + r.partnumber + '?'))
                            callpage('RegisterLine.aspx/DeleteRow', { linegroupid: r.linegroupid, partnumber: r.partnumber }, function (e) { done(e, 'Deleted ' + r.linename + '.'); });
                        return false;
                    };
                });
            });
        }
        function done(err, ok) {
            document.getElementById('msg').textContent = err || ok;
            document.getElementById('msg').style.color = err ? 'red' : 'green';
            if (!err) loadlines(0);
        }
        function saveline() {
            var f = ['txt_lamp', 'txt_linename', 'txt_model', 'txt_partnumber'].map(val);
            if (f.indexOf('') != -1) { done('Please input lamp, line name, model and part number.'); return false; }
            callpage('RegisterLine.aspx/save', { parahd: b64(f.concat([cookie('userid'), val('txt_takephoto')]).join('|')) }, function (e) {
                if (!e) document.getElementById('txt_takephoto').value = '';
                done(e, 'Saved ' + f[1] + '.');
            });
            return false;
        }
        document.addEventListener('DOMContentLoaded', function () { loadlines(0); });
    </script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="Machine_inspection_item_edit.aspx.cs" Inherits="CheckSheet.setting.Machine_inspection_item_edit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Static" Text="Machine inspection item" /></h2>
    <p><asp:Label ID="lblsubhd" runat="server" ClientIDMode="Static" /></p>
    <table>
        <tr><td><asp:Label ID="lbl_checkitem" runat="server" ClientIDMode="Static" Text="Check item *" /></td>
            <td><asp:TextBox ID="txt_checkitem" runat="server" ClientIDMode="Static" Width="400" data-col="itemname" data-name="the check item" /></td></tr>
        <tr><td><asp:Label ID="lbl_who" runat="server" ClientIDMode="Static" Text="Who checks *" /></td>
            <td><asp:TextBox ID="txt_whoId" runat="server" ClientIDMode="Static" Width="80" data-col="whoid" />
                <asp:Label ID="Label1" runat="server" ClientIDMode="Static" Text="Name" /> <asp:TextBox ID="txt_WhoName" runat="server" ClientIDMode="Static" data-col="whochecklist" data-name="who checks" />
                <asp:Button ID="btnfil_who" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'empid', 'empname', 'view_UserControl', '', function (r) { txt_whoId.value = r.ValueID; txt_WhoName.value = r.ValueName; })" /></td></tr>
        <tr><td><asp:Label ID="lbl_frequency" runat="server" ClientIDMode="Static" Text="Frequency *" /></td>
            <td><asp:TextBox ID="txt_frequencyId" runat="server" ClientIDMode="Static" Width="80" data-col="freqid" />
                <asp:Label ID="Label2" runat="server" ClientIDMode="Static" Text="Name (1/D, 1/W, 1/M ...)" /> <asp:TextBox ID="txt_frequencyName" runat="server" ClientIDMode="Static" data-col="frequency" data-name="the frequency" />
                <asp:Button ID="btnfil_frequency" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'freqid', 'freqname', 'mst_Frequency', '', function (r) { txt_frequencyId.value = r.ValueID; txt_frequencyName.value = r.ValueName; })" /></td></tr>
        <tr><td><asp:Label ID="lbl_dayweek" runat="server" ClientIDMode="Static" Text="Day of the week (1/W)" /></td>
            <td><asp:DropDownList ID="ddl_dayweek" runat="server" ClientIDMode="Static" data-col="dayweek">
                    <asp:ListItem Value="" Text="" /><asp:ListItem>Monday</asp:ListItem><asp:ListItem>Tuesday</asp:ListItem><asp:ListItem>Wednesday</asp:ListItem>
                    <asp:ListItem>Thursday</asp:ListItem><asp:ListItem>Friday</asp:ListItem><asp:ListItem>Saturday</asp:ListItem><asp:ListItem>Sunday</asp:ListItem>
                </asp:DropDownList>
                <asp:Label ID="lbl_Date" runat="server" ClientIDMode="Static" Text="Day of the month (1/M)" /> <asp:TextBox ID="txt_Date" runat="server" ClientIDMode="Static" Width="40" data-col="datemonth" /></td></tr>
        <tr><td><asp:Label ID="lbl_how" runat="server" ClientIDMode="Static" Text="How to check" /></td>
            <td><asp:TextBox ID="txt_how" runat="server" ClientIDMode="Static" TextMode="MultiLine" Rows="3" Columns="60" data-col="howcheck" /></td></tr>
        <tr><td><asp:Label ID="lbl_inputmethod" runat="server" ClientIDMode="Static" Text="Input type *" /></td>
            <td><asp:TextBox ID="txt_inputmethodId" runat="server" ClientIDMode="Static" Width="80" data-col="input_type" data-name="the input type (1 = OK/NG, 2 = value)" />
                <asp:Label ID="Label3" runat="server" ClientIDMode="Static" Text="Method" /> <asp:TextBox ID="txt_inputmethodName" runat="server" ClientIDMode="Static" data-col="input_method" />
                <asp:Button ID="btnfil_inputmethod" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'input_type', 'input_method', 'InspectionItem', '', function (r) { txt_inputmethodId.value = r.ValueID; txt_inputmethodName.value = r.ValueName; })" />
                (1 = OK/NG, 2 = value)</td></tr>
        <tr><td><asp:Label ID="lbl_unit" runat="server" ClientIDMode="Static" Text="Unit" /></td>
            <td><asp:TextBox ID="txt_unitId" runat="server" ClientIDMode="Static" Width="80" data-col="unitid" />
                <asp:Label ID="Label4" runat="server" ClientIDMode="Static" Text="Name" /> <asp:TextBox ID="txt_unitName" runat="server" ClientIDMode="Static" data-col="unit" />
                <asp:Button ID="btnfil_unit" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'unitid', 'unit', 'InspectionItem', '', function (r) { txt_unitId.value = r.ValueID; txt_unitName.value = r.ValueName; })" /></td></tr>
        <tr><td><asp:Label ID="lbl_x" runat="server" ClientIDMode="Static" Text="Readings (x)" /></td>
            <td><asp:TextBox ID="txt_x" runat="server" ClientIDMode="Static" Width="80" data-col="input_x" /></td></tr>
        <tr><td><asp:Label ID="lbl_upperlimit" runat="server" ClientIDMode="Static" Text="Upper limit" /></td>
            <td><asp:TextBox ID="txt_upperlimit" runat="server" ClientIDMode="Static" Width="80" data-col="criteriamax" />
                <asp:Label ID="lbl_lowerlimit" runat="server" ClientIDMode="Static" Text="Lower limit" /> <asp:TextBox ID="txt_lowerlimit" runat="server" ClientIDMode="Static" Width="80" data-col="criteriamin" /></td></tr>
        <tr><td><asp:Label ID="lbltype" runat="server" ClientIDMode="Static" Text="Check sheet *" /></td>
            <td><asp:DropDownList ID="ddl_type" runat="server" ClientIDMode="Static" data-col="report_type" data-name="the check sheet" /></td></tr>
    </table>
    <p><asp:Button ID="btnsave" runat="server" ClientIDMode="Static" Text="Save" UseSubmitBehavior="false" />
       <asp:Button ID="btnback" runat="server" ClientIDMode="Static" Text="Back" OnClick="btnback_Click" /></p>
    <script>
        document.addEventListener('DOMContentLoaded', function () {
            var ddl = document.getElementById('ddl_type');
            Object.keys(reportsheets).forEach(function (k) { ddl.add(new Option(k + ' ' + reportsheets[k].replace(/_/g, ' '), k)); });
            document.getElementById('lblsubhd').textContent = JSON.parse(sessionStorage.getItem('equipment') || '{}').machinename || '';
            itemform('Machine_inspection_item_edit.aspx', 'getdata', 'save',
                ['eq.linegroupid', 'eq.machineid', 'eq.partnumber', 'txt_checkitem', 'txt_whoId', 'txt_WhoName', 'txt_frequencyId', 'txt_frequencyName',
                 'txt_how', 'txt_inputmethodId', 'txt_inputmethodName', 'txt_unitId', 'txt_unitName', 'txt_x', 'txt_upperlimit', 'txt_lowerlimit',
                 'user', 'id', 'ddl_dayweek', 'txt_Date', 'ddl_type'],
                ['txt_checkitem', 'txt_WhoName', 'txt_frequencyName', 'txt_inputmethodId', 'ddl_type']);
        });
    </script>
</asp:Content>

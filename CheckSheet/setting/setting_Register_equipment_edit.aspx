<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="setting_Register_equipment_edit.aspx.cs" Inherits="CheckSheet.setting.Register_equipment_edit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Edit an equipment" /></h2>
    <asp:Label ID="lblhdsub" runat="server" />
    <p><asp:Label ID="lbl_linegroup" runat="server" Text="Line group" /> <asp:TextBox ID="txt_linegroup" runat="server" ClientIDMode="Static" />
        <asp:Button ID="btnfil_linegroup" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'linegroupid', 'linename', 'LineGroupMaster')" /></p>
    <p><asp:Label ID="lbl_linename" runat="server" Text="Line name" /> <asp:TextBox ID="txt_linename" runat="server" ClientIDMode="Static" />
        <asp:Button ID="btnfil_linename" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'linename', 'linename', 'LineGroupMaster')" /></p>
    <p><asp:Label ID="lbl_partnumber" runat="server" Text="Part number" /> <asp:TextBox ID="txt_partnumber" runat="server" ClientIDMode="Static" />
        <asp:Button ID="btnfil_partnumber" runat="server" ClientIDMode="Static" Text="..." OnClientClick="return lookup(this, 'partnumber', 'partnumber', 'LineGroupMaster')" /></p>
    <p><asp:Label ID="lbl_machinename" runat="server" Text="Machine name" /> <asp:TextBox ID="txt_MachineName" runat="server" /></p>
    <p><asp:Label ID="lbl_machineno" runat="server" Text="Machine no." /> <asp:TextBox ID="txt_MachineNo" runat="server" /></p>
    <asp:Button ID="btnsave" runat="server" Text="Save" Enabled="false" />
    <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
</asp:Content>

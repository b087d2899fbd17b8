<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="rptMachineCSV_filter.aspx.cs" Inherits="CheckSheet.setting.rptMachineCSV_filter" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <asp:Panel ID="Panel1" runat="server" ClientIDMode="Static">
        <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Static" Text="Machine report" /></h2>
        <p><asp:Button ID="btnshow" runat="server" ClientIDMode="Static" Text="Show" OnClientClick="window.open('rptMachineCSV?filter=&amp;item='); return false;" />
           <asp:Button ID="btnreload" runat="server" ClientIDMode="Static" Text="Clear" OnClientClick="location.reload(); return false;" /></p>
        <p><a href="../Mainmenu">Main menu</a></p>
    </asp:Panel>
</asp:Content>

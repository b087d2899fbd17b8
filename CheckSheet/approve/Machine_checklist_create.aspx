<%@ Page Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" ClientIDMode="Static" CodeBehind="Machine_checklist_create.aspx.cs" Inherits="CheckSheet.approve.Machine_checklist_create" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Predictable" Text="Machine check plan" /></h2>
    <p>
        <asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /> <asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return aplamp(this)" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:TextBox ID="txt_linename" runat="server" /> <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return apline(this)" />
        <asp:TextBox ID="txt_linegroup" runat="server" ReadOnly="true" Width="60" ToolTip="Line group" />
        <asp:Label ID="lbl_model" runat="server" Text="Model" /> <asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return apmodel(this)" />
        Part number <asp:TextBox ID="txt_partnumber" runat="server" />
        <asp:Label ID="lbl_month" runat="server" Text="Month" /> <asp:DropDownList ID="txt_checkmonth" runat="server" />
        <asp:Label ID="lbl_year" runat="server" Text="Year" /> <asp:DropDownList ID="txt_checkyear" runat="server" />
        <asp:Button ID="btnview" runat="server" Text="View" OnClientClick="return applan()" />
    </p>
    <h3><asp:Label ID="lblhd" runat="server" /></h3>
    <table id="apcal" style="border-collapse:collapse"></table>
    <p>
        <asp:Button ID="btncreatenextmonth" runat="server" Text="Next month" OnClientClick="return apnext()" OnClick="btncreatenextmonth_Click" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    </p>
    <script src="<%= ResolveUrl("~/Scripts/approve.js") %>"></script>
    <script>document.addEventListener('DOMContentLoaded', function () { applan(); });</script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" ClientIDMode="Static" CodeBehind="Jig_inspection_result.aspx.cs" Inherits="CheckSheet.approve.Jig_inspection_result" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Predictable" Text="Jig / tool check result" /></h2>
    <p>
        <asp:Button ID="btnconfirm" runat="server" Text="Confirm" OnClientClick="apkeep()" OnClick="btnconfirm_Click" />
        <asp:Button ID="btnapprove" runat="server" Text="Check / Approve" OnClientClick="apkeep()" OnClick="btnapprove_Click" />
        <asp:Button ID="btncsvdownload" runat="server" Text="CSV download" OnClientClick="apkeep()" OnClick="btncsvdownload_Click" />
        <span id="apstatus"></span>
    </p>
    <p>
        <asp:Label ID="lbl_lamp" runat="server" Text="Lamp" /> <asp:TextBox ID="txt_lamp" runat="server" /> <asp:Button ID="btnfil_lamp" runat="server" Text="..." OnClientClick="return aplamp(this)" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:TextBox ID="txt_linename" runat="server" /> <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return apline(this)" />
        <asp:TextBox ID="txt_linegroup" runat="server" ReadOnly="true" Width="60" ToolTip="Line group" />
        <asp:Label ID="lbl_model" runat="server" Text="Model" /> <asp:TextBox ID="txt_model" runat="server" /> <asp:Button ID="btnfil_model" runat="server" Text="..." OnClientClick="return apmodel(this)" />
        Part number <asp:TextBox ID="txt_partnumber" runat="server" />
        <asp:Label ID="lbl_month" runat="server" Text="Month" /> <asp:DropDownList ID="txt_checkmonth" runat="server" />
        <asp:Label ID="lbl_year" runat="server" Text="Year" /> <asp:DropDownList ID="txt_checkyear" runat="server" />
        <asp:Button ID="btnselect" runat="server" Text="Select" OnClientClick="appage = 1; return apshow('Jig', 0)" />
    </p>
    <table id="apgrid" border="1" style="border-collapse:collapse;font-size:small"></table>
    <p><button type="button" onclick="apshow('Jig', -1)">&lt;</button> <span id="appageno"></span> <button type="button" onclick="apshow('Jig', 1)">&gt;</button>
        OK/NG of the day's records; C confirmed, K checked, A approved. Click a machine for its items.</p>
    <p>
        <asp:Button ID="btncreatenextmonth" runat="server" Text="Plan days off" OnClientClick="apkeep()" OnClick="btncreatenextmonth_Click" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    </p>
    <script src="<%= ResolveUrl("~/Scripts/approve.js") %>"></script>
    <script>document.addEventListener('DOMContentLoaded', function () { apresult('Jig'); });</script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" ClientIDMode="Static" CodeBehind="Machine_inspection_csv_download.aspx.cs" Inherits="CheckSheet.approve.Machine_inspection_csv_download" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" ClientIDMode="Predictable" Text="Machine check CSV download" /></h2>
    <p>
        <asp:Label ID="lbl_linegroup" runat="server" Text="Line group" /> <asp:TextBox ID="txt_linegroup" runat="server" /> <asp:Button ID="btnfil_linegroup" runat="server" Text="..." OnClientClick="return apline(this)" />
        <asp:Label ID="lbl_linename" runat="server" Text="Line" /> <asp:TextBox ID="txt_linename" runat="server" /> <asp:Button ID="btnfil_linename" runat="server" Text="..." OnClientClick="return apline(this)" />
        <asp:Label ID="lbl_partnumber" runat="server" Text="Part number" /> <asp:TextBox ID="txt_partnumber" runat="server" /> <asp:Button ID="btnfil_partnumber" runat="server" Text="..." OnClientClick="return appart(this)" />
        <asp:Label ID="lbl_machinename" runat="server" Text="Machine" /> <asp:TextBox ID="txt_MachineName" runat="server" /> <asp:Button ID="btnfil_machine" runat="server" Text="..." OnClientClick="return apmachine(this)" />
    </p>
    <p>
        From <input type="date" id="txt_RDate" name="txt_RDate" /> <asp:ImageButton ID="imb_RDate" runat="server" AlternateText="pick" ImageUrl="data:image/svg+xml,%3Csvg xmlns='http://www.w3.org/2000/svg' width='16' height='16'%3E%3Crect x='1' y='3' width='14' height='12' fill='white' stroke='black'/%3E%3Crect x='1' y='3' width='14' height='3'/%3E%3C/svg%3E" OnClientClick="return apdate('txt_RDate')" />
        to <input type="date" id="txt_RDate1" name="txt_RDate1" /> <asp:ImageButton ID="imb_RDate1" runat="server" AlternateText="pick" ImageUrl="data:image/svg+xml,%3Csvg xmlns='http://www.w3.org/2000/svg' width='16' height='16'%3E%3Crect x='1' y='3' width='14' height='12' fill='white' stroke='black'/%3E%3Crect x='1' y='3' width='14' height='3'/%3E%3C/svg%3E" OnClientClick="return apdate('txt_RDate1')" />
    </p>
    <p>
        <asp:Button ID="btncsvdownload" runat="server" Text="CSV download" OnClientClick="apkeep()" OnClick="btncsvdownload_Click" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    </p>
    <script src="<%= ResolveUrl("~/Scripts/approve.js") %>"></script>
    <script>document.addEventListener('DOMContentLoaded', function () { apfill(); });</script>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/approve/Approve_forCircular.Master" AutoEventWireup="true" CodeBehind="Confirm_delete_equ.aspx.cs" Inherits="CheckSheet.approve.Confirm_delete_equ" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Delete an equipment</h2>
    <p id="answer">Deleting...</p>
    <script>
        // The approver's link from the deletion-request mail: ?user = Base64 of "approver|linegroupid|partnumber|machineid|".
        document.addEventListener('DOMContentLoaded', function () {
            callpage('Confirm_delete_equ.aspx/confirmdelete', { parahd: new URLSearchParams(location.search).get('user') || '' }, function (d) {
                document.getElementById('answer').textContent = d ? 'Not deleted: ' + d : 'The equipment is deleted.';
            });
        });
    </script>
</asp:Content>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Opencamera.aspx.cs" Inherits="CheckSheet.Opencamera" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Check Sheet - Take a photo</title>
</head>
<body>
    <h3>Take a photo</h3>
    <video id="camvideo" autoplay playsinline muted style="width:640px;max-width:100%;background:#000"></video>
    <p><button type="button" id="camshot">Take photo</button> &nbsp; or a picture file: <input type="file" id="camfile" accept="image/*" capture="environment" />
       &nbsp; <button type="button" onclick="window.close()">Close</button></p>
    <p id="cammsg"></p>
    <img id="campiz" alt="" style="display:none;max-width:640px" />
    <script src="<%= ResolveUrl("~/Scripts/checksheet.js") %>"></script>
    <script>
        var q = new URLSearchParams(location.search);
        camerapage('saveimage', ['model', 'station', 'api'].map(function (k) { return q.get(k) || ''; }));
    </script>
</body>
</html>

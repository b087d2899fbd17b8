<%@ Page Language="C#" MasterPageFile="~/setting/Setting.Master" AutoEventWireup="true" CodeBehind="Calendar_setting.aspx.cs" Inherits="CheckSheet.setting.Calendar_setting" ClientIDMode="Static" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <h2><asp:Label ID="lblPageName" runat="server" Text="Holiday calendar" /></h2>
    <p><asp:Label ID="lblsubhd" runat="server" Text="Click a day to mark or unmark it as a holiday, then Save." /></p>
    <p>
        <asp:Label ID="lbl_month" runat="server" Text="Month" /> <asp:DropDownList ID="txt_checkmonth" runat="server" />
        <asp:Label ID="lbl_year" runat="server" Text="Year" /> <asp:DropDownList ID="txt_checkyear" runat="server" />
        <asp:Button ID="btnselect" runat="server" Text="Show" OnClientClick="return show()" />
    </p>
    <h3><asp:Label ID="lblhd" runat="server" /></h3>
    <table id="calendar" border="1" cellspacing="0" cellpadding="6" style="text-align:center"></table>
    <p>Holidays are red; changed days are outlined until saved. <span id="saved" style="color:red"></span></p>
    <p>
        <asp:Button ID="btnset" runat="server" Text="Save" OnClientClick="return setdays()" />
        <asp:Button ID="btnback" runat="server" Text="Back" OnClick="btnback_Click" />
    </p>
    <script>
        var names = ['Sunday', 'Monday', 'Tuesday', 'Wednesday', 'Thursday', 'Friday', 'Saturday'];
        var days = [];   // the month's days: { listday, key, off, changed, cell }

        // Reads the month's days (GetAllDay) and its holidays (GetDayOff, matched by "<dayname><day>") and draws them.
        function show() {
            var year = document.getElementById('txt_checkyear').value, month = document.getElementById('txt_checkmonth').value;
            document.getElementById('lblhd').textContent = month + ' / ' + year;
            document.getElementById('saved').textContent = '';
            callpage('Calendar_setting.aspx/GetAllDay', { year: year, month: month }, function (all) {
                callpage('Calendar_setting.aspx/GetDayOff', { year: year, month: month }, function (off) {
                    var offs = xmlrows(off).map(function (r) { return r.listnumday; });
                    days = xmlrows(all).map(function (r) {
                        var key = r.listdayname + r.listnumday;
                        return { listday: r.listday, num: r.listnumday, name: r.listdayname, key: key, off: offs.indexOf(key) >= 0, changed: false };
                    });
                    draw();
                });
            });
            return false;
        }

        function draw() {
            var t = document.getElementById('calendar'), tr;
            t.innerHTML = '';
            tr = t.insertRow();
            names.forEach(function (n) { var th = document.createElement('th'); th.textContent = n.substring(0, 3); tr.appendChild(th); });
            days.forEach(function (d, i) {
                var col = names.indexOf(d.name);
                if (i == 0 || col == 0) { tr = t.insertRow(); for (var c = 0; c < (i == 0 ? col : 0); c++) tr.insertCell(); }
                var td = tr.insertCell();
                td.id = 'day_' + d.num;
                td.textContent = d.num;
                td.style.cursor = 'pointer';
                td.style.background = d.off ? '#f88' : '';
                td.style.outline = d.changed ? '2px solid blue' : '';
                td.onclick = function () { d.off = !d.off; d.changed = !d.changed; draw(); };
            });
        }

        // Saves the changed days: save(listday, 'del') for an unmarked holiday, save(listday, 'add') for a new one.
        function setdays() {
            var todo = days.filter(function (d) { return d.changed; }), errors = [];
            if (!todo.length) { document.getElementById('saved').textContent = 'Nothing changed.'; return false; }
            (function next() {
                var d = todo.shift();
                if (!d) { show(); document.getElementById('saved').textContent = errors.join(' ') || 'Saved.'; return; }
                callpage('Calendar_setting.aspx/save', { dayoff: d.listday, type: d.off ? 'add' : 'del' }, function (r) { if (r) errors.push(r); next(); });
            })();
            return false;
        }

        document.addEventListener('DOMContentLoaded', show);
    </script>
</asp:Content>

// The approve pages of the four kinds (month result, one item's month, plan, CSV download): the filter kept in
// cookies between them (linegroupid, linename, partnumber as the login sets them; lamp, model, checkmonth,
// checkyear, machinename, machineid), and the approval mail's ?user, which gives the line, part and month (the page acts
// for the signed-in user: the master sends to the login first).
var apkinds = {
    Machine: { result: 'Machine_inspection_result', sub: 'Machine_inspection_sub_result' },
    XR: { result: 'XR_inspection_result', sub: 'XR_inspection_sub_result' },
    Jig: { result: 'Jig_inspection_result', sub: 'Jig_inspection_sub_result' },
    '4m1e': { result: '4m1e_inspection_result', sub: '4m1e_inspection_sub_result' }
};
// filter box id -> cookie
var apboxes = { txt_lamp: 'lamp', txt_linename: 'linename', txt_line: 'linename', txt_linegroup: 'linegroupid', txt_model: 'model',
    txt_partnumber: 'partnumber', txt_checkmonth: 'checkmonth', txt_checkyear: 'checkyear', txt_MachineName: 'machinename', txt_machinename: 'machinename' };

function apel(id) { return document.getElementById(id); }
function apsetcookie(name, v) { document.cookie = name + '=' + encodeURIComponent(v || '') + '; path=/'; }
function apcall(method, args, done) { callpage(location.pathname.replace(/^.*\//, '').replace(/\.aspx$/i, '') + '.aspx/' + method, args, done); }

// One row of tbl (colid as ValueID, colname as ValueName) matching where ("col=v", as lookup's), through the lookup popup's page method.
function aprow(tbl, colid, colname, where, done) {
    callpage(approot + 'frmCallData.aspx/calldata', { ctl: '', colid: colid, colname: colname, tbl: tbl, currentpage: '1', pagesize: '1', filter: '*' + where },
        function (xml) { done(xmlrows(xml)[0]); });
}

// Reads the line, part and month of ?user=<Base64 "approve_userid|name|position|linegroup|linename|partnumber|MM|yyyy|">
// into the cookies (the user's are the login's), then calls done.
function apinit(done) {
    var m = location.search.match(/[?&]user=([^&]*)/);
    if (!m) return done();
    var f;
    try { f = decodeURIComponent(escape(atob(decodeURIComponent(m[1]).replace(/ /g, '+')))).split('|'); } catch (e) { return done(); }
    apsetcookie('linegroupid', f[3]); apsetcookie('linename', f[4]); apsetcookie('partnumber', f[5]);
    apsetcookie('checkmonth', String(+f[6] || '')); apsetcookie('checkyear', f[7]);
    apsetcookie('machinename', ''); apsetcookie('machineid', '');
    aprow('LineGroupMaster', 'lamp', 'model', 'linegroupid=' + f[3], function (g) {
        apsetcookie('lamp', g ? g.ValueID : ''); apsetcookie('model', g ? g.ValueName : '');
        done();
    });
}

// The page's filter boxes from the cookies, and back.
function apfill() {
    for (var id in apboxes) {
        var e = apel(id), v = cookie(apboxes[id]);
        if (!e || !v) continue;
        if (e.tagName == 'SELECT' && !Array.prototype.some.call(e.options, function (o) { return o.value == v; })) e.add(new Option(v, v));
        if ('value' in e && e.tagName != 'SPAN') e.value = v; else e.textContent = v;
    }
}
function apkeep() {
    for (var id in apboxes) { var e = apel(id); if (e && e.tagName != 'SPAN') apsetcookie(apboxes[id], e.value); }
    return true;
}
function apf() { apkeep(); var f = {}; for (var id in apboxes) f[apboxes[id]] = cookie(apboxes[id]); return f; }

// Lookup popups of the filter: a line group (box txt_linegroup, shown as txt_linename), its lamp, its model and part number.
function aplamp(btn) { return lookup(btn, 'lamp', 'lamp', 'LineGroupMaster'); }
function apline(btn) {
    var lamp = apel('txt_lamp') ? apel('txt_lamp').value : '';
    return lookup(btn, 'linegroupid', 'linename', 'LineGroupMaster', lamp ? 'lamp=' + lamp : '', function (r) { apgroup(r.ValueID); });
}
function apmodel(btn) {
    var ln = (apel('txt_linename') || apel('txt_line')).value;
    return lookup(btn, 'linegroupid', 'model', 'LineGroupMaster', ln ? 'linename=' + ln : '', function (r) { apgroup(r.ValueID); });
}
function apgroup(id) {
    apel('txt_linegroup') ? apel('txt_linegroup').value = id : apsetcookie('linegroupid', id);
    aprow('LineGroupMaster', 'lamp', 'linename', 'linegroupid=' + id, function (g) {
        if (apel('txt_lamp')) apel('txt_lamp').value = g.ValueID;
        (apel('txt_linename') || apel('txt_line')).value = g.ValueName;
        aprow('LineGroupMaster', 'model', 'partnumber', 'linegroupid=' + id, function (p) {
            if (apel('txt_model')) apel('txt_model').value = p.ValueID;
            apel('txt_partnumber').value = p.ValueName;
            apkeep();
        });
    });
}

// A day's cell of the month grid: OK/NG of the day's records and C (confirmed), K (checked), A (approved) when all are.
function apcell(td, recs) {
    if (!recs.length) return;
    var all = function (c) { return recs.every(function (r) { return r[c] == 'Y'; }); };
    var ng = recs.some(function (r) { return r.resultstatus == 'NG'; });
    td.textContent = (ng ? 'NG' : recs[0].resultstatus || 'OK') + ' ' + (all('cm_status') ? 'C' : '') + (all('chk_status') ? 'K' : '') + (all('app_status') ? 'A' : '');
    td.style.background = ng ? '#f99' : all('app_status') ? '#9e9' : all('cm_status') ? '#bdf' : '#ffb';
}

// A grid: a header of the month's days (weekends grey: the result pages ask GetAllDay / GetDayOff, the others
// count the days here), then rows(add) adds the rows.
function apdays(tbl, f, rows, server) {
    var draw = function (days, offs) {
        tbl.innerHTML = '';
        var h = tbl.insertRow();
        h.insertCell().textContent = '';
        days.forEach(function (d) { var c = h.insertCell(); c.textContent = d; c.style.minWidth = '3em'; if (offs.indexOf(d) >= 0) c.style.background = '#ccc'; });
        rows(function (label, recs, click) {
            var tr = tbl.insertRow(), l = tr.insertCell();
            l.textContent = label;
            if (click) { l.style.cursor = 'pointer'; l.style.textDecoration = 'underline'; l.onclick = click; }
            days.forEach(function (d) { apcell(tr.insertCell(), (recs || []).filter(function (r) { return r.daytocheck == d; })); });
        });
    };
    if (server) return apcall('GetAllDay', { year: f.checkyear, month: f.checkmonth }, function (dx) {
        apcall('GetDayOff', { year: f.checkyear, month: f.checkmonth }, function (ox) {
            draw(xmlrows(dx).map(function (r) { return r.listnumday; }), xmlrows(ox).map(function (r) { return r.listnumday; }));
        });
    });
    var days = [], offs = [];
    for (var d = 1; d <= new Date(+f.checkyear, +f.checkmonth, 0).getDate(); d++) {
        days.push(String(d));
        if ([0, 6].indexOf(new Date(+f.checkyear, f.checkmonth - 1, d).getDay()) >= 0) offs.push(String(d));
    }
    draw(days, offs);
}

// <Kind>_inspection_result: machines of the line group (10 a page) by the month's days.
var appage = 1;
function apresult(kind) {
    apinit(function () { apfill(); apshow(kind, 0); });
}
function apshow(kind, step) {
    appage = Math.max(1, appage + step);
    var f = apf(), user = cookie('userid');
    var go = function () {
        apcall('checkconfirm', { linegroup: f.linegroupid, partnumber: f.partnumber, userid: user }, function (c) {
            apcall('checkconfirmapprove', { linegroup: f.linegroupid, partnumber: f.partnumber, userid: user }, function (a) {
                apel('apstatus').textContent = 'Confirmed today: ' + (c == 'Y' ? 'yes' : 'no') + ' - approved this month: ' + (a == 'Y' ? 'yes' : 'no');
            });
        });
        apdays(apel('apgrid'), f, function (add) {
            var ask = function (mid, done) {
                var p = kind == 'Jig' ? [f.partnumber, f.linegroupid, f.checkmonth, f.checkyear, '', user] : [f.linegroupid, f.partnumber, f.checkmonth, f.checkyear, mid, user];
                apcall('getinspection', { parahd: b64(p.join('|')) }, function (x) { done(xmlrows(x)); });
            };
            apcall('GetMachineMaster', { currentpage: String(appage), linegroup: f.linegroupid, partnumber: f.partnumber }, function (mx) {
                var ms = xmlrows(mx), open = function (m) { return function () { apsetcookie('machinename', m.machinename); apsetcookie('machineid', m.machineid); location = apkinds[kind].sub; }; };
                apel('appageno').textContent = appage;
                if (kind == 'Jig') ask('', function (recs) { add('All jigs', recs); ms.forEach(function (m) { add(m.machinename, [], open(m)); }); });
                else (function next(i) { if (i < ms.length) ask(ms[i].machineid, function (recs) { add(ms[i].machinename, recs, open(ms[i])); next(i + 1); }); })(0);
            });
        }, true);
    };
    if (kind != 'Machine' || !f.lamp || !f.model || !f.linename) return go(), false;
    apcall('Get_linggroupid', { lamp: f.lamp, model: f.model, linename: f.linename }, function (x) {
        var r = xmlrows(x)[0];
        if (r) { apsetcookie('linegroupid', r.linegroupid); f.linegroupid = r.linegroupid; }
        go();
    });
    return false;
}

// <Kind>_inspection_sub_result: the items of one machine by the month's days (Jig: its records, 10 a page).
function apsub(kind) {
    apfill();
    var f = apf(), user = cookie('userid');
    apel('apmonth').textContent = f.checkmonth + '/' + f.checkyear;
    if (kind == 'Jig') {
        apcall('getinspection', { parahd: b64(''), currentpage: String(appage), linegroup: f.linegroupid, partnumber: f.partnumber, machinename: f.machinename,
            month: f.checkmonth, year: f.checkyear, userid: user }, function (x) {
            apel('appageno').textContent = appage;
            fillrows(apel('aprow_0'), xmlrows(x), function (el, r) { el.cells[0].textContent = (r.inspectiondate || '').substr(0, 10); });
        });
        return false;
    }
    apdays(apel('apgrid'), f, function (add) {
        apcall('GetInspectionMaster', { currentpage: String(appage), linegroup: f.linegroupid, partnumber: f.partnumber, machinename: f.machinename }, function (ix) {
            var items = xmlrows(ix);
            apel('appageno').textContent = appage;
            (function next(i) {
                if (i >= items.length) return;
                var it = items[i], p = kind == 'XR' ? [f.linegroupid, f.partnumber, f.checkmonth, f.checkyear, it.inspectid, f.machinename, user]
                    : [f.linegroupid, f.partnumber, f.checkmonth, f.checkyear, f.machinename, it.inspectid, user];
                apcall('getinspection', { parahd: b64(p.join('|')) }, function (x) { add(it.itemname, xmlrows(x)); next(i + 1); });
            })(0);
        });
    });
    return false;
}
function apsubpage(kind, step) { appage = Math.max(1, appage + step); return apsub(kind); }

// <Kind>_checklist_create: the month's calendar; a click on a day makes it a day off or a working day again.
function applan() {
    apfill();
    var f = apf(), user = cookie('userid');
    apel('lblhd').textContent = 'Days off of ' + f.checkmonth + '/' + f.checkyear + ' (click a day to change it)';
    apcall('GetAllDay', { year: f.checkyear, month: f.checkmonth }, function (dx) {
        apcall('GetDayOff', { year: f.checkyear, month: f.checkmonth, lineid: f.linegroupid, partnumber: f.partnumber, user: user }, function (ox) {
            var offs = xmlrows(ox).map(function (r) { return (r.dayoff || '').substr(0, 10); });
            var t = apel('apcal'), tr;
            t.innerHTML = '';
            xmlrows(dx).forEach(function (d, i) {
                var date = d.listday.substr(0, 10), wd = new Date(date + 'T00:00:00').getDay(), off = offs.indexOf(date) >= 0;
                if (!tr || wd == 0) { tr = t.insertRow(); if (!i) for (var k = 0; k < wd; k++) tr.insertCell(); }
                var c = tr.insertCell();
                c.id = 'apday_' + d.listnumday;
                c.textContent = d.listnumday + ' ' + (d.listdayname || '').substr(0, 3) + (off ? ' off' : '');
                c.style.cssText = 'cursor:pointer;padding:4px;border:1px solid #888;background:' + (off ? '#ccc' : '#fff');
                c.onclick = function () {
                    apcall('save', { dayoff: d.listday, type: off ? 'del' : 'add', month: f.checkmonth, year: f.checkyear, lineid: f.linegroupid, partnumber: f.partnumber, user: user },
                        function (r) { if (r) alert(r); applan(); });
                };
            });
        });
    });
    return false;
}
function apnext() {
    var m = apel('txt_checkmonth'), y = apel('txt_checkyear');
    if (m.value == '12') { var n = String(+y.value + 1); if (!Array.prototype.some.call(y.options, function (o) { return o.value == n; })) y.add(new Option(n, n)); y.value = n; m.value = '1'; }
    else m.value = String(+m.value + 1);
    return applan();
}

// <Kind>_inspection_csv_download: lookups for its filter; the date buttons open the date boxes' pickers.
function apmachine(btn) {
    var lg = apel('txt_linegroup').value;
    return lookup(btn, 'machinename', 'machineid', 'MachineMaster', lg ? 'machineid in EquipmentList.linegroupid=' + lg : '', function (r) { apel('txt_MachineName').value = r.ValueID; });
}
function appart(btn) {
    var lg = apel('txt_linegroup').value;
    return lookup(btn, 'partnumber', 'linegroupid', 'EquipmentList', lg ? 'linegroupid=' + lg : '');
}
function apdate(id) { var e = apel(id); try { e.showPicker(); } catch (x) { e.focus(); } return false; }

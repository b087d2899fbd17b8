// The round check sheets of checkinput/ (Accumulation, Condition, Controlchart, Dummy, Machine, Tooling, Torque,
// Jig _check_sheet): the items of an equipment for a report_type, an entry per item into today's draft round,
// today's rounds (shown, deleted), and the round sent for approval. Loaded by each sheet after its controls;
// uses checksheet.js (callpage, b64, xmlrows, fillrows, cookie, lookup, piz).
// The sheet reads its fields from the URL (?equid=&report_type=&partnumber=&model=&line=&machine=&lotno=&shift=D|N),
// else from the check-input context that para carries (ctx(): equid, grouptype, partnumber, model, line, machinename,
// lotno, shift 1|2, empid); model also picks the items of Torque and Tooling. para_fil, from Controlchart_show_sheet's
// Back, carries the same fields after para joined by '|'.
var sheet = { name: location.pathname.split('/').pop().replace(/\.aspx$/i, ''), page: 1, piz: 1, names: {},
    keys: ['para', 'equid', 'report_type', 'partnumber', 'model', 'line', 'machine', 'lotno'] };
sheet.bymodel = /^(Torque|Tooling)_/.test(sheet.name);
sheet.nopiz = /^(Condition|Dummy)_/.test(sheet.name);

function el(id) { return document.getElementById(id); }
function sheetcall(method, args, done) { callpage(sheet.name + '.aspx/' + method, args, done); }
function sheetuser() { return sheet.c.empid || cookie('userid'); }

// The sheet's fields after para, joined by '|' (what para_fil carries).
function sheetfil() { return sheet.keys.slice(1).map(function (k) { return sheet.p[k]; }).join('|'); }

document.addEventListener('DOMContentLoaded', function () {
    var q = new URLSearchParams(location.search), p = sheet.p = {}, c = sheet.c = typeof ctx == 'function' ? ctx() : {};
    var from = { report_type: 'grouptype', machine: 'machinename' };
    sheet.keys.forEach(function (k) { p[k] = q.get(k) || c[from[k] || k] || ''; });
    if (q.get('para_fil')) q.get('para_fil').split('|').forEach(function (v, i) { p[sheet.keys[i + 1]] = v; });
    // The inspection day runs 08:00 to 07:59; the day shift, unless given, 08:00 to 19:59.
    var now = new Date(), day = new Date(now.getTime() - 8 * 3600000);
    sheet.shift = q.get('shift') || { '1': 'D', '2': 'N' }[c.shift] || (now.getHours() >= 8 && now.getHours() < 20 ? 'D' : 'N');
    [['txt_line', p.line], ['txt_modelno', p.model], ['txt_machine', p.machine], ['txt_lotno', p.lotno], ['txt_type', p.report_type],
        ['txt_doctype', document.title], ['txt_shift', sheet.shift],
        ['txt_date', day.getFullYear() + '-' + ('0' + (day.getMonth() + 1)).slice(-2) + '-' + ('0' + day.getDate()).slice(-2)]
    ].forEach(function (f) { if (el(f[0])) el(f[0]).textContent = f[1]; });
    // Today's rounds and the picture of the sheet, built here rather than in each page's markup.
    var box = document.createElement('div');
    box.innerHTML = '<p>Round <select id="selround" onchange="sheetround()"></select> of <span id="lblrounds">0</span> today</p>' +
        '<table border="1" style="border-collapse:collapse"><tr><th>Item no.</th><th>Item</th><th>Check</th><th>Result</th><th>Notice</th><th>Photo</th></tr>' +
        '<tr id="res_0"><td data-col="inspectid"></td><td id="resname_0"></td><td data-col="howcheck"></td><td data-col="resultstatus"></td><td data-col="notice"></td><td><a id="respiz_0" href="#">photo</a></td></tr></table>';
    el('btnremove').parentNode.appendChild(box);
    var pic = document.createElement('p');
    pic.innerHTML = '<img id="imgsheet" alt="sheet picture" style="display:none;max-width:100%;max-height:320px" />';
    el('row_0').closest('table').before(pic);
    sheetitems(0);
    sheetpiz(0);
    sheetrounds();
});

// A page of the sheet's items (step -1 / +1 from the current page; null: only their weekly/monthly notes again).
function sheetitems(step) {
    var p = sheet.p;
    sheet.page = Math.max(1, sheet.page + (step || 0));
    var args = sheet.bymodel ? { report_type: p.report_type, modelno: p.model, currentpage: String(sheet.page) }
        : { equid: p.equid, report_type: p.report_type, currentpage: String(sheet.page) };
    if (el('txt_idno')) args.toolname = el('txt_idno').value;
    sheetcall('getinspectiondetail', args, function (xml) {
        var rows = xmlrows(xml);
        if (!rows.length && step > 0) return sheetitems(-1);
        if (step === null) return rows.forEach(function (r, i) { el('row_' + i).querySelector('.due').textContent = sheetdue(r); });
        fillrows(el('row_0'), rows, sheetitem);
        if (el('selround').value) sheetround();   // the round shown names its items
        el('lbl_navi').textContent = 'Page ' + sheet.page;
        if (rows.length) {
            if (el('txt_docversion')) el('txt_docversion').textContent = rows[0].docno || '';
            if (!p.machine && rows[0].machinename) el('txt_machine').textContent = rows[0].machinename;
            if (rows[0].holidaystatus == 'Y') el('txt_date').textContent += ' (holiday)';
        }
    });
    return false;
}

function sheetitem(tr, r, i) {
    var set = function (id, v) { var e = el(id + '_' + i); if (e) e.textContent = v; };
    tr.dataset.id = r.inspectid;
    tr.dataset.piz = '';
    set('txt_seqno', r.seqno);
    set('txt_id', r.itemno || r.inspectid);
    sheet.names[r.inspectid] = r.itemname;
    set('txt_standard', (r.detail_std || r.itemname || '').replace(/<br\s*\/?>/gi, '\n'));
    set('txt_criteria', r.criteria || r.criteriatext || '');
    set('txt_sampleno', r.itemno);
    tr.querySelector('.due').textContent = sheetdue(r);
    tr.querySelector('.saved').textContent = '';
    Array.prototype.slice.call(tr.querySelectorAll('input[type=text],input[type=date]')).forEach(function (e) { e.value = ''; });
    if (el('txt_nname_' + i)) el('txt_nname_' + i).value = '5';
    // input_type 1 answers OK/NG; the others a value.
    var okng = r.input_type == '1' || !el('txt_result_' + i);
    ['btnok_', 'btnng_'].forEach(function (b) { if (el(b + i)) el(b + i).style.display = okng ? '' : 'none'; });
    ['txt_result_', 'btnsavereault_'].forEach(function (b) { if (el(b + i)) el(b + i).style.display = okng ? 'none' : ''; });
}

// A weekly (freqid 3) or monthly (freqid 4) item says whether it was checked this week / month already.
function sheetdue(r) {
    return r.freqid == '3' ? 'weekly: ' + (r.inputweek == 'Y' ? 'done this week' : 'not yet this week')
        : r.freqid == '4' ? 'monthly: ' + (r.inputmonth == 'Y' ? 'done this month' : 'not yet this month') : '';
}

// Saves one entry of the row of btn: value, or the text of the box just before btn. An empty entry is refused.
function sheetsave(btn, value) {
    var tr = btn.closest('tr'), p = sheet.p;
    if (value === undefined) value = btn.previousElementSibling.value.trim();
    if (!value) { alert('Enter the result first.'); return false; }
    var lot = el('txt_resultnumber') && el('txt_resultnumber').value.trim() || p.lotno;
    sheetcall('savedetail', { parahd: b64([tr.dataset.id, value, sheetuser(), '', sheet.shift, lot, tr.dataset.piz].join('|')) }, function (d) {
        if (d) return alert(d);
        tr.querySelector('.saved').textContent = 'saved: ' + value;
        sheetitems(null);
        sheetrounds();
    });
    return false;
}

// The photo of the row of btn, from the camera page (camera(): the stored path comes back in the pizinfo cookie).
function sheetphoto(btn) {
    var tr = btn.closest('tr');
    return camera('Opencamera_takephoto1?equid=' + encodeURIComponent(sheet.p.equid) + '&item=' + encodeURIComponent(tr.dataset.id) + '&serial=',
        function (got) { tr.dataset.piz = got; btn.value = 'Photo \u2713'; });
}

// Clears the entries for the next round.
function sheetnew() {
    Array.prototype.slice.call(document.querySelectorAll('[id^=row_]')).forEach(function (tr) {
        tr.dataset.piz = '';
        tr.querySelector('.saved').textContent = '';
        Array.prototype.slice.call(tr.querySelectorAll('input[type=text],input[type=date]')).forEach(function (e) { if (!/^txt_nname_/.test(e.id)) e.value = ''; });
    });
    return false;
}

// The picture of the sheet (step -1 / +1 from the current one).
function sheetpiz(step) {
    if (sheet.nopiz) return false;
    var p = sheet.p, next = Math.max(1, sheet.piz + step);
    var args = { equid: p.equid, report_type: p.report_type, page: String(next) };
    if (sheet.name == 'Torque_check_sheet') args.modelno = p.model;
    sheetcall('get_piz_header', args, function (d) {
        if (!d) return;
        var a = d.split('|'), img = el('imgsheet');
        sheet.piz = next;
        img.src = a[0].replace(/^~\//, approot);
        img.style.display = a[0] ? '' : 'none';
        if (el('lblpizpage')) el('lblpizpage').textContent = a[2] == '0' ? 'no picture' : a[1] + ' / ' + a[2];
    });
    return false;
}

function sheetshowpiz(show) { el('imgsheet').style.display = show && el('imgsheet').getAttribute('src') ? '' : 'none'; return false; }

// Today's rounds; shows round pick, or the last.
function sheetrounds(pick) {
    var p = sheet.p;
    sheetcall('gettotalinput', { equid: p.equid, report_type: p.report_type }, function (t) {
        var n = parseInt(t, 10) || 0, s = el('selround');
        s.innerHTML = '';
        for (var r = 1; r <= n; r++) s.add(new Option(String(r), String(r)));
        el('lblrounds').textContent = n;
        if (n) s.value = String(Math.min(pick || n, n));
        sheetround();
    });
}

function sheetround(done) {
    var r = el('selround').value;
    if (!r) { fillrows(el('res_0'), []); if (done) done([]); return; }
    sheetcall('getresultdatainput', { user: sheetuser(), input_round: r, report_type: sheet.p.report_type, equid: sheet.p.equid }, function (xml) {
        var rows = xmlrows(xml);
        fillrows(el('res_0'), rows, function (tr, row, i) {
            el('resname_' + i).textContent = sheet.names[row.inspectid] || '';
            var a = el('respiz_' + i);
            a.style.display = row.insp_piz ? '' : 'none';
            a.onclick = function () { return piz(row.insp_piz); };
        });
        if (done) done(rows);
    });
}

// Deletes the round shown; the later rounds move down.
function sheetdelete() {
    var r = el('selround').value, p = sheet.p;
    if (!r) { alert('There is no round to delete.'); return false; }
    if (!confirm('Delete round ' + r + '?')) return false;
    sheetcall('deleteinput', { equid: p.equid, report_type: p.report_type, round_input: r }, function (d) {
        if (d) alert(d);
        sheetrounds();
    });
    return false;
}

// Sends today's last round: its drafts become waiting (with the notice and each entry's photo), then the
// level-1 approvers are mailed.
function sheetsend() {
    var s = el('selround'), p = sheet.p, notice = el('txt_notice').value;
    if (!s.options.length) { alert('There is no round to send.'); return false; }
    s.value = String(s.options.length);
    sheetround(function (rows) {
        var seen = {}, left = 0, err = '';
        rows = rows.filter(function (r) { return !seen[r.inspectid] && (seen[r.inspectid] = true); });
        if (!rows.length) return alert('There is no round to send.');
        rows.forEach(function (r) {
            left++;
            sheetcall('saveall', { parahd: b64([r.inspectid, notice, sheetuser(), r.insp_piz].join('|')) }, function (d) {
                err += d;
                if (--left) return;
                if (err) return alert(err);
                sheetcall('sendmail', { partnumber: p.partnumber }, function () {
                    alert('Round ' + s.value + ' was sent for approval.');
                    el('txt_notice').value = '';
                    sheetnew();
                    sheetrounds();
                });
            });
        });
    });
    return false;
}

// Controlchart_check_sheet: the control chart of the row's item (n beside the button) on Controlchart_show_sheet.
function sheetchart(btn) {
    var tr = btn.closest('tr'), n = btn.previousElementSibling.value;
    location = 'Controlchart_show_sheet?para=' + encodeURIComponent(sheet.p.para) + '&para_fil=' + encodeURIComponent(sheetfil()) +
        '&point=' + encodeURIComponent(tr.dataset.id) + '&nvalue=' + encodeURIComponent(n);
    return false;
}

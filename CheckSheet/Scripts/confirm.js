// The approve pages' confirm and approval lists, shared by the four kinds (Machine, XR, Jig, 4M1E).
// The filter is the one the result pages keep in cookies (linegroupid, linename, partnumber, lamp, model, checkmonth,
// checkyear; machinename and machineid on the sub pages), and the query string may give any of them (same names as
// in c below, plus days "d*d*" and items "id*id*": machine ids, or inspection item ids on the sub pages, and user).
function approvectx() {
    var c = { linegroup: cookie('linegroupid'), linename: cookie('linename'), partnumber: cookie('partnumber'), lamp: cookie('lamp'),
        model: cookie('model'), month: cookie('checkmonth'), year: cookie('checkyear'), machine: cookie('machinename'), machineid: cookie('machineid') }, now = new Date();
    location.search.slice(1).split('&').forEach(function (kv) {
        var p = kv.split('=');
        if (p[0]) c[decodeURIComponent(p[0])] = decodeURIComponent((p[1] || '').replace(/\+/g, ' '));
    });
    c.month = c.month || String(now.getMonth() + 1);
    c.year = c.year || String(now.getFullYear());
    c.user = c.user || cookie('userid');
    ['lamp', 'linename', 'linegroup', 'model', 'partnumber', 'machine'].forEach(function (k) {
        var e = document.getElementById('txt_' + k);
        if (e) e.textContent = c[k] || '';
    });
    return c;
}

// The filter (parahd) of getinspection, "partnumber|linegroupid|machineid|month|year" (approve/SqlValue.Filter makes the
// condition); joined: the query has EquipmentList as b.
function approvewhere(c, joined) {
    return [c.partnumber || '', c.linegroup || '', !joined && c.machineid || '', c.days ? '' : parseInt(c.month, 10) || 0,
        c.days ? '' : parseInt(c.year, 10) || 0].join('|');
}

function approvelist(o, page, done) {
    callpage(o.page + '.aspx/getinspection', { parahd: b64(approvewhere(o.c, o.joined)), currentpage: String(page), dayvalue: o.c.days || '',
        itemvalue: o.c.items || '', month: o.c.month, year: o.c.year, userid: o.c.user }, function (xml) { done(xmlrows(xml)); });
}

function approvesaved(o) { return function (r) { if (r) alert(r); o.load(0); }; }

// The pager under a list: o.load(step) reloads page o.pageno + step.
function approvepager(o) {
    o.pageno = 1;
    o.load = function (step) {
        o.pageno = Math.max(1, o.pageno + step);
        approvelist(o, o.pageno, function (rows) {
            if (!rows.length && step > 0) return o.load(-1);
            o.show(rows);
            document.getElementById('pageno').textContent = o.pageno;
        });
        return false;
    };
}

// Confirm pages: o = { page, type (1-4), joined, rejectown (reject through the page's own saveconfirm) }.
// Each waiting record is one row (template row_0): photo, Confirm, Reject with a notice.
function confirmpage(o) {
    o.c = approvectx();
    approvepager(o);
    o.show = function (rows) {
        fillrows(document.getElementById('row_0'), rows, function (el, row) {
            Array.prototype.slice.call(el.querySelectorAll('[id]')).forEach(function (b) {
                if (/^btn_piz_/.test(b.id)) b.onclick = function () {
                    callpage('Machine_inspection_machine_confirm.aspx/get_inspection_piz', { inspid: row.inspidid }, function (xml) {
                        var p = (xmlrows(xml)[0] || {}).insp_piz || '';
                        if (p) piz(p.indexOf('../') == 0 ? approot + p.slice(3) : p); else alert('No photo');
                    });
                    return false;
                };
                if (/^btn_check_/.test(b.id)) b.onclick = function () {
                    callpage(o.page + '.aspx/saveconfirm', { id: row.inspidid, status: 'Y', notice: '', userid: o.c.user }, approvesaved(o));
                    return false;
                };
                if (/^btn_reject_/.test(b.id)) b.onclick = function () {
                    return notice('Reject ' + (row.itemname || row.toolname || '') + ': notice', function (text) {
                        if (o.rejectown) callpage(o.page + '.aspx/saveconfirm', { id: row.inspidid, status: 'N', notice: text, userid: o.c.user }, approvesaved(o));
                        else callpage('ConfirmMessage.aspx/saveconfirm', { id: row.inspidid, status: 'N', notice: text, userid: o.c.user, insp_type: String(o.type) }, approvesaved(o));
                    });
                };
            });
            el.title = row.notice || '';
        });
        document.getElementById('norows').style.display = rows.length ? 'none' : '';
    };
    o.load(0);
}

// Approval pages: o = { page, type }. One row per machine with its check/approve status (columns from GetRoot:
// check1, approve1, check2, approve2); level 1 checks, level 2 approves, either rejects, through ConfirmApprove.
function approvalpage(o) {
    o.c = approvectx();
    o.joined = true;
    approvepager(o);
    var body = document.getElementById('rows'), head = document.getElementById('head'), roots = [];
    o.show = function (rows) {
        body.innerHTML = '';
        rows.forEach(function (row) {
            var tr = body.insertRow();
            tr.insertCell().textContent = row.machinename;
            roots.forEach(function (r) {
                var id = r.approveid;
                tr.insertCell().textContent = [row[id + '_status'], row[id + '_userid'], (row[id + '_date'] || '').slice(0, 10), row[id + '_noticeshort']].filter(function (v) { return v; }).join(' ');
            });
            var td = tr.insertCell(), save = function (status, text) {
                callpage('ConfirmApprove.aspx/saveconfirm', { id: row.machineid + '*', status: status, notice: text, insp_type: String(o.type),
                    checktype: row.level == '1' ? '0' : '1', userid: o.c.user }, approvesaved(o));
            };
            [[row.level == '1' ? 'Check' : 'Approve', function () { save('Y', ''); return false; }],
             ['Reject', function () { return notice('Reject ' + row.machinename + ': notice', function (text) { save('N', text); }); }]].forEach(function (b) {
                var e = document.createElement('button');
                e.type = 'button'; e.textContent = b[0]; e.onclick = b[1];
                td.appendChild(e);
            });
        });
        document.getElementById('norows').style.display = rows.length ? 'none' : '';
    };
    callpage(o.page + '.aspx/GetRoot', { equid: '' }, function (xml) {
        roots = xmlrows(xml);
        roots.forEach(function (r) { head.insertCell(head.cells.length - 1).textContent = r.emp_approve_status + ' ' + r.emp_approve_seqno; });
        o.load(0);
    });
    callpage(o.page + '.aspx/GetMachineMaster', {}, function (xml) {
        var s = document.getElementById('machine');
        xmlrows(xml).forEach(function (m) { s.add(new Option(m.machinename, m.machineid)); });
        s.onchange = function () { o.c.items = s.value ? s.value + '*' : ''; o.pageno = 1; o.load(0); };
    });
}

// The pages' common script: page methods, Base64 of UTF-8, XML rows, the user header and the master pages' popups.
var approot = document.currentScript.src.replace(/Scripts\/checksheet\.js.*$/, '');

// POSTs args as JSON to a page method (url = 'Page.aspx/method') and calls done with its answer.
function callpage(url, args, done) {
    var x = new XMLHttpRequest();
    x.open('POST', url);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.onload = function () { if (x.status == 200) done(JSON.parse(x.responseText).d); else alert(x.responseText); };
    x.send(JSON.stringify(args || {}));
}

// Base64 of the UTF-8 bytes of s (the parahd parameters).
function b64(s) { return btoa(unescape(encodeURIComponent(s))); }

// The rows of a DataSet.GetXml() answer (of table tag, if given): one object per row, column name -> text.
function xmlrows(xml, tag) {
    var rows = [], doc = new DOMParser().parseFromString(xml || '<NewDataSet />', 'text/xml');
    for (var r = doc.documentElement.firstElementChild; r; r = r.nextElementSibling) {
        if (tag && r.nodeName != tag) continue;
        var row = {};
        for (var c = r.firstElementChild; c; c = c.nextElementSibling) row[c.nodeName] = c.textContent;
        rows.push(row);
    }
    return rows;
}

// Shows rows in the template element tmpl and copies of it after it (ids ending in _0 become _1, _2 ...):
// an element with data-col="column" gets that column's text; fill(el, row, i), if given, does the rest.
function fillrows(tmpl, rows, fill) {
    var p = tmpl.parentNode, last = tmpl;
    Array.prototype.slice.call(p.children).forEach(function (e) { if (e.hasAttribute('data-copy')) p.removeChild(e); });
    tmpl.style.display = rows.length ? '' : 'none';
    rows.forEach(function (row, i) {
        var el = tmpl;
        if (i) {
            el = tmpl.cloneNode(true);
            el.setAttribute('data-copy', '');
            [el].concat(Array.prototype.slice.call(el.querySelectorAll('[id]'))).forEach(function (e) { if (e.id) e.id = e.id.replace(/_0$/, '_' + i); });
            p.insertBefore(el, last.nextSibling);
            last = el;
        }
        Array.prototype.slice.call(el.querySelectorAll('[data-col]')).forEach(function (e) {
            var v = row[e.getAttribute('data-col')] || '';
            if ('value' in e) e.value = v; else e.textContent = v;
        });
        if (fill) fill(el, row, i);
    });
}

function cookie(name) {
    var m = document.cookie.match('(?:^|; )' + name + '=([^;]*)');
    try { return m ? decodeURIComponent(m[1]) : ''; } catch (e) { return m[1]; }
}

// The lookup popup: picks a value of tbl.colid (shown with colname; rows with flagdel=0, through frmCallData's
// calldata) for the box txt_x beside the button btnfil_x, paged, filtered by txtPubFilter; where ("col=v", several
// joined by '|'; see calldata) narrows the rows; done(row), if given, takes the picked row instead.
var pop = {};
function lookup(btn, colid, colname, tbl, where, done) {
    pop = { box: document.getElementById(btn.id.replace('btnfil_', 'txt_')), colid: colid, colname: colname, tbl: tbl, where: where || '', done: done, page: 1 };
    document.getElementById('txtPubFilter').value = '';
    document.getElementById('poplookup').style.display = 'block';
    return popload(0);
}

function popload(step) {
    pop.page = Math.max(1, pop.page + step);
    var filter = document.getElementById('txtPubFilter').value.replace(/\*/g, '') + (pop.where ? '*' + pop.where : '');
    callpage(approot + 'frmCallData.aspx/calldata', { ctl: pop.box ? pop.box.id : '', colid: pop.colid, colname: pop.colname, tbl: pop.tbl,
        currentpage: String(pop.page), pagesize: '10', filter: filter }, function (xml) {
        var t = document.getElementById('poprows'), rows = xmlrows(xml);
        if (!rows.length && step > 0) return popload(-1);
        t.innerHTML = '';
        rows.forEach(function (r) {
            var tr = t.insertRow();
            tr.insertCell().textContent = r.ValueID;
            tr.insertCell().textContent = r.ValueName;
            tr.style.cursor = 'pointer';
            tr.onclick = function () { if (pop.done) pop.done(r); else pop.box.value = r.ValueID; popclose(); };
        });
        document.getElementById('poppage').textContent = pop.page;
    });
    return false;
}

function popclose() { document.getElementById('poplookup').style.display = 'none'; return false; }

// The photo popup.
function piz(src) { document.getElementById('imgpiz').src = src; document.getElementById('poppiz').style.display = 'block'; return false; }
function pizclose() { document.getElementById('poppiz').style.display = 'none'; return false; }

// The notice popup of the approve master page: done gets the typed notice when btnrequestapprove is pressed.
function notice(title, done) {
    document.getElementById('lbl_notice').textContent = title;
    document.getElementById('txt_notice').value = '';
    document.getElementById('popnotice').style.display = 'block';
    noticeto = done;
    return false;
}
var noticeto;
function noticedone() { document.getElementById('popnotice').style.display = 'none'; noticeto(document.getElementById('txt_notice').value); return false; }

// The user header of every page, from the login cookies.
document.addEventListener('DOMContentLoaded', function () {
    [['lbluserid', 'userid'], ['lblfullname', 'fullname'], ['lblposition', 'position']].forEach(function (p) {
        var e = document.getElementById(p[0]);
        if (e) e.textContent = cookie(p[1]);
    });
    var f = document.getElementById('txtPubFilter');
    if (f) {
        f.onkeydown = function (e) { return e.key != 'Enter'; };
        f.oninput = function () { pop.page = 1; popload(0); };
    }
});

// report_type of an inspection item (chosen on the item edit page) -> the round check sheet in checkinput/ that shows it.
var reportsheets = { '1': 'Machine_check_sheet', '2': 'Condition_check_sheet', '3': 'Accumulation_check_sheet', '4': 'Controlchart_check_sheet',
    '5': 'Dummy_check_sheet', '6': 'Tooling_check_sheet', '7': 'Torque_check_sheet', '8': 'Jig_check_sheet' };

// Inspection items, reports and photos: the item edit form (setting/Machine_ and XR_inspection_item_edit), the report filters' line boxes and the camera popup (Opencamera, checkinput/Opencamera_takephoto, _takephoto1).
// The item edit form: boxes = the ids of the save's parahd fields in order ('eq.x' = the equipment kept in sessionStorage
// 'equipment' by RegisterEquipment_inspection_item, 'user', 'id' = the item of ?id=, else '' for a new one); the boxes'
// data-col names the item's column that getm fills them from; need = the ids that must not be empty.
function itemform(page, getm, savem, boxes, need) {
    var eq = JSON.parse(sessionStorage.getItem('equipment') || '{}'), id = new URLSearchParams(location.search).get('id') || '';
    function box(b) { return document.getElementById(b); }
    if (id) callpage(page + '/' + getm, { value: id }, function (xml) {
        var r = xmlrows(xml)[0] || {};
        boxes.forEach(function (b) { var e = box(b); if (e && e.getAttribute('data-col')) e.value = (r[e.getAttribute('data-col')] || '').replace(/^(-?\d+\.\d*?)0+$/, '$1').replace(/^(-?\d+)\.$/, '$1'); });
    });
    box('btnsave').onclick = function () {
        for (var i = 0; i < need.length; i++) {
            var e = box(need[i]);
            if (!e.value.trim()) { alert('Please input ' + e.getAttribute('data-name') + '.'); e.focus(); return false; }
        }
        var f = boxes.map(function (b) { return b == 'user' ? cookie('userid') : b == 'id' ? id : b.indexOf('eq.') == 0 ? eq[b.substr(3)] || '' : box(b).value.trim(); });
        callpage(page + '/' + savem, { parahd: b64(f.join('|')) }, function (err) {
            if (err) return alert(err);
            alert('Saved.');
            location = 'RegisterEquipment_inspection_item';
        });
        return false;
    };
}

// The report filters' line boxes: "col=value" for each col whose box txt_col is filled, joined by '|' (narrows the
// lookups of the next boxes, and filters the reports).
function linewhere(cols) {
    return cols.map(function (k) { return [k, document.getElementById('txt_' + k).value.trim()]; })
        .filter(function (c) { return c[1]; }).map(function (c) { return c[0] + '=' + c[1]; }).join('|');
}

// Opens a camera page (url with its query, see the camera pages) in a popup; when the popup is closed, done(path)
// gets the stored photo's path ('../piz/<folder>/<name>.jpg', from the cookie pizinfo) if a photo was taken.
function camera(url, done) {
    document.cookie = 'pizinfo=; path=/; max-age=0';
    var w = window.open(url, 'camera', 'width=700,height=640');
    var t = setInterval(function () {
        if (!w || w.closed) { clearInterval(t); var p = cookie('pizinfo'); if (p) done(p); }
    }, 300);
    return false;
}

// A camera page: the browser's camera (video#camvideo) or a file (input#camfile) gives the picture; it is posted as
// a Base64 JPEG with the '*'-joined fields to save (saveimage or saveimage1), which stores it and sets pizinfo; the
// stored photo is shown in img#campiz and the popup closes back to its opener.
function camerapage(save, fields) {
    var video = document.getElementById('camvideo'), img = document.getElementById('campiz'), msg = document.getElementById('cammsg');
    if (navigator.mediaDevices && navigator.mediaDevices.getUserMedia)
        navigator.mediaDevices.getUserMedia({ video: true }).then(function (s) { video.srcObject = s; video.play(); },
            function () { video.style.display = 'none'; msg.textContent = 'No camera: choose a picture file.'; });
    else { video.style.display = 'none'; msg.textContent = 'No camera: choose a picture file.'; }
    function post(src, w, h) {
        var c = document.createElement('canvas');
        c.width = w; c.height = h;
        c.getContext('2d').drawImage(src, 0, 0, w, h);
        var x = new XMLHttpRequest();
        x.open('POST', approot + save);
        x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        x.onload = function () {
            var p = cookie('pizinfo');
            if (x.status != 200 || !p) { msg.textContent = 'The photo was not saved.'; return; }
            img.src = approot + p.replace(/^(\.\.\/)+/, '');
            img.style.display = '';
            msg.textContent = 'Saved: ' + p;
            if (video.srcObject) video.srcObject.getTracks().forEach(function (t) { t.stop(); });
            video.style.display = 'none';
            if (window.opener) setTimeout(function () { window.close(); }, 1500);
        };
        x.send('image=' + encodeURIComponent([c.toDataURL('image/jpeg', 0.85).split(',')[1]].concat(fields).join('*')));
    }
    document.getElementById('camshot').onclick = function () {
        if (video.videoWidth) post(video, video.videoWidth, video.videoHeight); else msg.textContent = 'No camera picture yet.';
        return false;
    };
    document.getElementById('camfile').onchange = function () {
        var f = this.files[0], pic = new Image();
        if (!f) return;
        pic.onload = function () { post(pic, pic.naturalWidth, pic.naturalHeight); };
        pic.src = URL.createObjectURL(f);
    };
    document.cookie = 'pizinfo=; path=/; max-age=0';
}

// Check input: the inspector/part/machine context (para) the check-input pages carry, and the X-R chart.
// para = URL-safe Base64 of the context's JSON; the scan pages keep it in the cookie "para" too, for redirects that drop it
// (Request["para"] of the code's Back buttons reads that cookie when the URL has no para).
function paraenc(o) { return b64(JSON.stringify(o)).replace(/\+/g, '-').replace(/\//g, '_').replace(/=+$/, ''); }
function paradec(s) {
    try { s = s.replace(/-/g, '+').replace(/_/g, '/'); return JSON.parse(decodeURIComponent(escape(atob(s + '==='.slice((s.length + 3) % 4))))); } catch (e) { return {}; }
}
// The context: the page's ?para= if given, else the cookie's; ctxset(o) adds o to it and returns the new para.
function ctx() {
    var m = location.search.match(/[?&]para=([^&]*)/), c = paradec(m ? m[1] : '');
    return Object.keys(c).length ? c : paradec(cookie('para'));
}
function ctxset(o) {
    var c = ctx();
    for (var k in o) c[k] = o[k];
    var p = paraenc(c);
    document.cookie = 'para=' + p + '; path=/';
    return p;
}
function query(name) { var m = location.search.match(new RegExp('[?&]' + name + '=([^&]*)')); return m ? decodeURIComponent(m[1].replace(/\+/g, ' ')) : ''; }

// Draws into el an SVG line chart of a get_xrchart_value answer "captions|UCL|values|LCL|header|point"
// (comma lists): the values with their UCL and LCL lines (none drawn when both are all 0: no limits known yet),
// the captions along the bottom, the header on top.
function xrchart(el, answer) {
    var a = (answer || '').split('|'), list = function (s) { return s ? s.split(',').map(Number) : []; };
    var cap = a[0] ? a[0].split(',') : [], ucl = list(a[1]), val = list(a[2]), lcl = list(a[3]);
    if (ucl.concat(lcl).every(function (v) { return v == 0; })) { ucl = []; lcl = []; }
    var W = 600, H = 260, L = 50, R = 70, T = 30, B = 40, all = ucl.concat(val, lcl);
    var lo = Math.min.apply(null, all.length ? all : [0]), hi = Math.max.apply(null, all.length ? all : [1]);
    if (hi == lo) { hi += 0.5; lo -= 0.5; }
    var pad = (hi - lo) * 0.1; lo -= pad; hi += pad;
    var x = function (i) { return L + (cap.length > 1 ? i * (W - L - R) / (cap.length - 1) : (W - L - R) / 2); };
    var y = function (v) { return T + (hi - v) * (H - T - B) / (hi - lo); };
    var esc = function (s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;'); };
    var line = function (vs, color, dash, name) {
        if (!vs.length) return '';
        var pts = vs.map(function (v, i) { return x(i).toFixed(1) + ',' + y(v).toFixed(1); }).join(' ');
        return '<polyline fill="none" stroke="' + color + '" stroke-width="1.5"' + (dash ? ' stroke-dasharray="5,4"' : '') + ' points="' + pts + '"/>' +
            '<text x="' + (x(vs.length - 1) + 6) + '" y="' + (y(vs[vs.length - 1]) + 4) + '" font-size="11" fill="' + color + '">' + name + ' ' + vs[vs.length - 1] + '</text>';
    };
    var s = '<svg xmlns="http://www.w3.org/2000/svg" width="' + W + '" height="' + H + '" style="border:1px solid #ccc;background:#fff">' +
        '<text x="' + L + '" y="18" font-size="12">' + esc(a[4] || '') + (a[5] ? ' / ' + esc(a[5]) : '') + '</text>' +
        '<line x1="' + L + '" y1="' + T + '" x2="' + L + '" y2="' + (H - B) + '" stroke="#888"/><line x1="' + L + '" y1="' + (H - B) + '" x2="' + (W - R) + '" y2="' + (H - B) + '" stroke="#888"/>' +
        '<text x="' + (L - 4) + '" y="' + (y(hi - pad) + 4) + '" font-size="10" text-anchor="end">' + +(hi - pad).toFixed(2) + '</text>' +
        '<text x="' + (L - 4) + '" y="' + (y(lo + pad) + 4) + '" font-size="10" text-anchor="end">' + +(lo + pad).toFixed(2) + '</text>' +
        cap.map(function (c, i) { return '<text x="' + x(i) + '" y="' + (H - B + 16) + '" font-size="10" text-anchor="middle">' + esc(c) + '</text>'; }).join('') +
        line(ucl, '#d00', true, 'UCL') + line(lcl, '#d00', true, 'LCL') + line(val, '#06c', false, '') +
        val.map(function (v, i) { return '<circle cx="' + x(i) + '" cy="' + y(v) + '" r="3" fill="#06c"/>'; }).join('') +
        (val.length ? '' : '<text x="' + (W / 2) + '" y="' + (H / 2) + '" text-anchor="middle" font-size="12">no points</text>') + '</svg>';
    el.innerHTML = s;
}

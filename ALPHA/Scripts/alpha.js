// Shared by the ALPHA pages: calling a page method, Base64 of UTF-8 text, DataSet XML to rows,
// and copying a page's hidden template row (tr#row_0, whose fields' ids end in _0).
function callPage(method, data, done) {
    var x = new XMLHttpRequest();
    x.open('POST', method);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.onload = function () {
        if (x.status == 200) done(JSON.parse(x.responseText).d); else alert(x.status + ' ' + x.statusText);
    };
    x.send(JSON.stringify(data || {}));
}

function toBase64(text) {
    return btoa(unescape(encodeURIComponent(text)));
}

function xmlRows(xml) {
    var tables = new DOMParser().parseFromString(xml, 'text/xml').getElementsByTagName('Table');
    return Array.prototype.map.call(tables, function (t) {
        var row = {};
        for (var c = t.firstElementChild; c; c = c.nextElementSibling) row[c.nodeName] = c.textContent;
        return row;
    });
}

// Appends a copy of the template row and returns its fields (inputs and selects, in order).
function newRow() {
    var template = document.getElementById('row_0'), n = template.parentNode.rows.length;
    var row = template.cloneNode(true);
    row.id = 'row_' + n;
    row.style.display = '';
    var fields = row.querySelectorAll('input,select');
    for (var i = 0; i < fields.length; i++) fields[i].id = fields[i].id.replace(/_0$/, '_' + n);
    template.parentNode.appendChild(row);
    return fields;
}

// The fields of the row holding a button.
function rowFields(button) {
    return button.parentNode.parentNode.querySelectorAll('input,select');
}

// 管理页面共用的几个函数：JSON 动作的调用、复选框取值、排序列表、权限控件的数据
function postJson(url, fields, onSuccess) {
    var body = [];
    for (var name in fields) {
        var value = fields[name];
        body.push(encodeURIComponent(name) + '=' + encodeURIComponent(value instanceof Array ? value.join(',') : value));
    }
    var xhr = new XMLHttpRequest();
    xhr.open('POST', url);
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xhr.onload = function () {
        var answer = JSON.parse(xhr.responseText);
        top.jBox.tip(answer.message, answer.result == 1 ? 'success' : 'error');
        if (answer.result == 1 && onSuccess) onSuccess(answer);
    };
    xhr.send(body.join('&'));
}

function getJson(url, done) {
    var xhr = new XMLHttpRequest();
    xhr.open('GET', url);
    xhr.onload = function () { done(JSON.parse(xhr.responseText)); };
    xhr.send();
}

function checkedValues(name) {
    var values = [], boxes = document.getElementsByName(name);
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) values.push(boxes[i].value);
    return values;
}

// 排序列表：每行带 data-id，上移/下移按钮在行内
function moveRow(button, step) {
    var row = button.parentNode;
    while (!row.getAttribute('data-id')) row = row.parentNode;
    var list = row.parentNode;
    if (step < 0 && row.previousElementSibling) list.insertBefore(row, row.previousElementSibling);
    if (step > 0 && row.nextElementSibling) list.insertBefore(row.nextElementSibling, row);
}

function orderedIds(listId) {
    var ids = [], rows = document.getElementById(listId).children;
    for (var i = 0; i < rows.length; i++) if (rows[i].getAttribute('data-id')) ids.push(rows[i].getAttribute('data-id'));
    return ids;
}

// 权限编辑：下拉框（select[data-url]）与树视图（div.tree[data-url]，画成以权限代码命名的嵌套复选框）
function loadPermissionControls() {
    var selects = document.querySelectorAll('select[data-url]');
    for (var i = 0; i < selects.length; i++) (function (select) {
        getJson(select.getAttribute('data-url'), function (options) {
            for (var j = 0; j < options.length; j++) {
                var option = new Option(options[j].text, options[j].value);
                option.selected = options[j].selected;
                select.options.add(option);
            }
        });
    })(selects[i]);
    var trees = document.querySelectorAll('div.tree[data-url]');
    for (var i = 0; i < trees.length; i++) (function (div) {
        getJson(div.getAttribute('data-url'), function (nodes) {
            div.appendChild(treeList(nodes, div.getAttribute('data-name')));
        });
    })(trees[i]);
}

function treeList(nodes, name) {
    var ul = document.createElement('ul');
    for (var i = 0; i < nodes.length; i++) {
        var li = document.createElement('li'), box = document.createElement('input');
        box.type = 'checkbox'; box.name = name; box.value = nodes[i].id; box.checked = nodes[i].checked;
        box.onclick = function () { // 父节点的选中状态带给整棵子树
            var below = this.parentNode.parentNode.querySelectorAll('input[type=checkbox]');
            for (var k = 0; k < below.length; k++) below[k].checked = this.checked;
        };
        var label = document.createElement('label');
        label.appendChild(box);
        label.appendChild(document.createTextNode(' ' + nodes[i].name));
        li.appendChild(label);
        if (nodes[i].childs && nodes[i].childs.length) li.appendChild(treeList(nodes[i].childs, name));
        ul.appendChild(li);
    }
    return ul;
}

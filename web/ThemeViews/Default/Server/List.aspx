<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">服务器管理</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>服务器管理</h2>
<% if (!(bool)Model) { /* 模型为 true 表示没有权限 */ %>
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<% var root = Guid.Empty; %>
<p>顶层：<input type="button" value="新增服务器组" onclick="addNode('<%= root %>', true);" />
   <input type="button" value="新增服务器" onclick="addNode('<%= root %>', false);" />
   <a href="<%= Url.Action("ViewOrder", "Server", new { parentId = root }) %>">排序</a></p>
<ul id="tree-<%= root %>"></ul>
<script type="text/javascript">
    var serverUrls = {
        children: '<%= Url.Action("GetDirectGroupsAndServersByParentId", "Server") %>',
        add: '<%= Url.Action("Add", "Server") %>',
        edit: '<%= Url.Action("Edit", "Server") %>',
        remove: '<%= Url.Action("Delete", "Server") %>',
        order: '<%= Url.Action("ViewOrder", "Server") %>',
        parameters: '<%= Url.Action("List", "ServerParameter") %>'
    };
    // 逐级加载：展开一个组时才取它的直接下级
    function loadChildren(parentId) {
        getJson(serverUrls.children + '?parentId=' + parentId, function (nodes) {
            var ul = document.getElementById('tree-' + parentId);
            ul.innerHTML = '';
            for (var i = 0; i < nodes.length; i++) {
                var node = nodes[i], li = document.createElement('li'), html = '';
                html += '<img src="' + (node.isParent ? node.iconClose : node.icon) + '" alt="" /> <span></span> ';
                if (node.isParent) {
                    html += '<input type="button" value="展开" onclick="loadChildren(\'' + node.id + '\');" /> '
                        + '<input type="button" value="新增服务器组" onclick="addNode(\'' + node.id + '\', true);" /> '
                        + '<input type="button" value="新增服务器" onclick="addNode(\'' + node.id + '\', false);" /> '
                        + '<a href="' + serverUrls.order + '?parentId=' + node.id + '">排序</a> ';
                } else {
                    html += '<a href="' + serverUrls.parameters + '?serverId=' + node.id + '">参数</a> ';
                }
                html += '<input type="button" value="改名" onclick="renameNode(\'' + node.id + '\', \'' + parentId + '\');" /> '
                    + '<input type="button" value="删除" onclick="deleteNode(\'' + node.id + '\', \'' + parentId + '\');" />';
                if (node.isParent) html += '<ul id="tree-' + node.id + '"></ul>';
                li.innerHTML = html;
                li.getElementsByTagName('span')[0].textContent = node.name;
                ul.appendChild(li);
            }
        });
    }
    function addNode(parentId, isGroup) {
        var name = prompt(isGroup ? '服务器组名称' : '服务器名称');
        if (name) postJson(serverUrls.add, { parentId: parentId, name: name, isGroup: isGroup }, function () { loadChildren(parentId); });
    }
    function renameNode(id, parentId) {
        var name = prompt('新名称');
        if (name) postJson(serverUrls.edit, { id: id, name: name }, function () { loadChildren(parentId); });
    }
    function deleteNode(id, parentId) {
        if (confirm('确定删除？组下的服务器一并删除。')) postJson(serverUrls.remove, { ids: id }, function () { loadChildren(parentId); });
    }
    loadChildren('<%= root %>');
</script>
<% } %>
</asp:Content>

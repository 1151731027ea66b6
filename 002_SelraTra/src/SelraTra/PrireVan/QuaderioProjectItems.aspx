<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PrireVan.QuaderioProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目</title></head>
<body>
<form id="form1" runat="server">
    <p><%= GetValue("CompanyName") %></p>
    <table id="projects" data-types="<%= typeValueBuilder %>" data-num="<%= DataNum %>">
        <tr><th>序号</th><th>所在城市</th><th>项目名称</th><th>物业类型</th><th>物管面积</th><th>收费标准</th><th>楼盘名称</th><th class="Hid">单位名称</th><th>操作</th></tr>
        <%= itemsBuilder %>
    </table>
</form>
</body>
</html>

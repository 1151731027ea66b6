<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu_Cre" Src="~/SelraTra/UserControl/LeftMenu_Cre.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信用信息申报</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu_Cre ID="LeftMenu1" runat="server" />
        <div>信用等级：<%= rank %></div>
        <ul>
        <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
            <li><a href="Show.aspx?ID=<%= r["ID"] %>"><%= r["Title"] %></a></li>
        <% } %>
        </ul>
        <table id="list">
            <tr><th>标题</th><th>上报日期</th><th>状态</th><th>原因</th><th>操作</th></tr>
            <%= GetList() %>
        </table>
    </form>
    <script>
        function get(url) { var x = new XMLHttpRequest(); x.open("GET", url, false); x.send(); return x.responseText; }
        function answer(t) { var r = JSON.parse(t); alert(r.Message); if (r.Code > 0) location.reload(); }
        // 行内的删除、上报（上报前先看企业有没有项目）：行的 typeId、trId 是申报的类别和编号
        document.getElementById("list").onclick = function (e) {
            var a = e.target, r = a.closest("tr"), id = r && r.getAttribute("trId");
            if (!id) return;
            var q = "typeId=" + r.getAttribute("typeId") + "&id=" + id;
            if (a.classList.contains("del")) { e.preventDefault(); if (confirm("删除这次申报？")) answer(get("?method=del&" + q)); }
            if (a.classList.contains("upload")) {
                e.preventDefault();
                if (get("?method=hasproject&id=" + id) == "0") alert("企业还没有项目，不能上报");
                else answer(get("?method=upload&" + q));
            }
        };
    </script>
</body>
</html>

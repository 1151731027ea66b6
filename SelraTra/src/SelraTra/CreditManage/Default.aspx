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
    <h3>项目批量导入</h3>
    <% foreach (System.Data.DataRow d in new RegisterManager.Activity.WebResourceActivity().GetWebResourceActivity(Convert.ToString(Session["WEBUserID"])).Rows)
       if (d["developId"] != DBNull.Value && ",0,1,4,".Contains("," + d["Status"] + ",")) { %>
    <form method="post" enctype="multipart/form-data" target="uploadFrame" action="BatchUploadNewProject.aspx?developid=<%= d["developId"] %>" onsubmit="Upload.developId = '<%= d["developId"] %>';">
        <%= HttpUtility.HtmlEncode(d["Title"].ToString()) %> <input type="file" name="file" /> <input type="submit" value="导入项目" />
    </form>
    <% } %>
    <iframe name="uploadFrame" style="display:none"></iframe>
    <table id="importLog"></table>
    <script type="text/javascript">
        var Upload = {
            Error: function (msg) { alert(msg); },
            Finish: function () {
                fetch('AjaxProject.aspx?method=UpFinish&userId=<%= Session["WEBUserID"] %>&developId=' + Upload.developId, { credentials: 'same-origin' })
                    .then(function (r) { return r.text(); })
                    .then(function (t) { document.getElementById('importLog').innerHTML = t.split('§')[0]; });
            }
        };
        (function () {
            var links = document.querySelectorAll('a.Pdownload');
            for (var i = 0; i < links.length; i++) {
                var tr = links[i].parentNode.parentNode;
                links[i].href = '../Activity/download.aspx?typeId=1&activityTypeId=' + tr.getAttribute('typeId') + '&id=' + tr.getAttribute('trId');
            }
        })();
        function get(url) { var x = new XMLHttpRequest(); x.open("GET", url, false); x.send(); return x.responseText; }
        function answer(t) { var r = JSON.parse(t); alert(r.Message); if (r.Code > 0) location.reload(); }
        // 行内的评分、查看（viewType=1 只看）、修改，删除、上报（上报前先看企业有没有项目）：行的 typeId、trId、origin 是申报的类别、编号和来源
        document.getElementById("list").onclick = function (e) {
            var a = e.target, r = a.closest("tr"), id = r && r.getAttribute("trId");
            if (!id) return;
            var q = "typeId=" + r.getAttribute("typeId") + "&id=" + id, info = "CreditInfoAdd.aspx?id=" + id + "&origin=" + btoa(r.getAttribute("origin"));
            if (a.classList.contains("score")) { e.preventDefault(); location.href = "Score.aspx?id=" + id; }
            if (a.classList.contains("view")) { e.preventDefault(); location.href = info + "&viewType=" + btoa("1"); }
            if (a.classList.contains("look") || a.classList.contains("update")) { e.preventDefault(); location.href = info; }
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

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
        <table>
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
    </script>
</body>
</html>

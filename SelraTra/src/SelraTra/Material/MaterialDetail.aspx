<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MaterialDetail" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>资料详情</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <h2 id="hTitle" runat="server"></h2>
        <img id="mPic" runat="server" src="/" alt="" />
        <p>名称：<span id="spanMaterialName" runat="server"></span></p>
        <p>单价：<span id="spanUnitPrice" runat="server"></span>元</p>
        <p>邮费：<span id="spanPostage" runat="server"></span>元/<span id="spanMailType" runat="server"></span></p>
        <div id="mailRemark" runat="server"></div>
        <div class="detail"><%= detail %></div>
        <% if (limitDate >= DateTime.Today) { %><a href="<%= SelraTra.Common.Util.RegType == 6 ? "MaterialBookNews_BJ.aspx" : "MaterialBookNews.aspx" %>?mid=<%= HttpUtility.UrlEncode(id) %>">我要征订</a><% } %>
    </form>
    <table>
            <tr><th>订单</th><th>数量</th><th>金额</th><th>订购日期</th><th>操作</th></tr>
            <% if (list != null) foreach (System.Data.DataRow dr in list.Rows) { %>
            <tr><td><%= dr["ID"] %></td><td><%= dr["BookNum"] %></td><td><%= dr["PayPrice"] %></td><td><%= COSystemLib.Base.PublicFuction.CNullToDate(dr["CreateDate"]).ToString("yyyy-MM-dd") %></td>
                <td><a href="MaterialBookNews.aspx?mid=<%= dr["MaterialOrderID"] %>&amp;bid=<%= dr["ID"] %>">查看</a>
                    <form method="post" action="MaterialDetail.aspx" onsubmit="return delOrder(this)"><input type="hidden" name="method" value="del" /><input type="hidden" name="id" value="<%= dr["ID"] %>" /><input type="submit" value="删除" /></form></td></tr>
            <% } %>
    </table>
    <script type="text/javascript">
        // 删除: the page answers {"code":100,"message":"删除成功！"} (another code with its reason, or a plain text); the list is shown again once deleted
        function delOrder(f) {
            if (!confirm('删除这个订单？')) return false;
            fetch(f.action, { method: 'POST', body: new URLSearchParams(new FormData(f)), credentials: 'same-origin' }).then(function (r) { return r.text(); })
                .then(function (t) {
                    var r;
                    try { r = JSON.parse(t); } catch (e) { r = { message: t }; }
                    alert(r.message);
                    if (r.code == 100) location.reload();
                });
            return false;
        }
    </script>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Appraise.AdvancedServicer" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>优秀服务能手申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1><%= strTitle %></h1>
    <form method="post" action="AdvancedServicer.aspx?method=save">
        <input type="hidden" name="ID" />
        <input type="hidden" name="ResourceID" value="<%= HttpUtility.HtmlAttributeEncode(resourceId) %>" />
        <p>项目名称 <input type="text" name="ProjectName" /></p>
        <p>项目类型 <input type="text" name="ProjectType" /></p>
        <p>地址 <input type="text" name="Address" /></p>
        <p>面积 <input type="text" name="Area" /></p>
        <p>项目经理 <input type="text" name="Manager" /></p>
        <p>联系电话 <input type="text" name="Telphone" /></p>
        <p>申报说明 <textarea name="Content"></textarea></p>
        <p><select name="Status"><option value="1">保存</option><option value="2">上报</option></select> <input type="submit" value="提交" /></p>
    </form>
    <form method="post" action="AdvancedServicer.aspx?method=word"><input type="hidden" name="ID" /><input type="submit" value="导出 Word" /></form>
    <script type="text/javascript">var data = <%= jsonServicer %>;
        var ids = document.getElementsByName("ID");
        for (var i = 0; data.length > 0 && i < ids.length; i++) ids[i].value = data[0].ID;
        var f = document.forms[0];
        for (var k in (data[0] || {})) if (f[k] && k != "ID" && k != "Status") f[k].value = data[0][k];
        // 保存、上报的回答以消息显示，成功后重开本页（带出已存的申报）
        f.onsubmit = function () {
            fetch(this.action, { method: 'POST', body: new URLSearchParams(new FormData(this)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.Code == 100 ? '保存成功' : r.Message || '保存失败'); if (r.Code == 100) location.reload(); });
            return false;
        };
    </script>
</body>
</html>

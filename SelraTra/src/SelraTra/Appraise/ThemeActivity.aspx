<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Appraise.ThemeActivity" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>与业主同心主题活动申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1><%= strTitle %></h1>
    <form method="post" action="ThemeActivity.aspx?method=save">
        <input type="hidden" name="ID" />
        <input type="hidden" name="ResourceID" value="<%= HttpUtility.HtmlAttributeEncode(resourceId) %>" />
        <p>项目名称 <input type="text" name="ProjectName" /></p>
        <p>活动说明 <textarea name="Content"></textarea></p>
        <p><select name="Status"><option value="1">保存</option><option value="2">上报</option></select> <input type="submit" value="提交" /></p>
    </form>
    <h2>活动明细</h2>
    <table class="gridlist" id="themeItems">
        <tr><th>城市</th><th>区域</th><th>内容</th><th>日期</th><th>类型</th><th>操作</th></tr>
        <asp:Literal ID="Literall" runat="server" />
    </table>
    <form method="post" action="ThemeActivity.aspx?method=SaveItem">
        <input type="hidden" name="ItemID" /><input type="hidden" name="ThemeActivityID" />
        城市 <input type="text" name="City" /> 区域 <input type="text" name="AreaName" /> 内容 <input type="text" name="Content" />
        日期 <input type="text" name="ContentDate" /> 类型 <input type="text" name="ItemType" /> 联系人 <input type="text" name="Contact" />
        电话 <input type="text" name="Tel" /> 协办单位 <input type="text" name="OtherUnit" /> <input type="submit" value="保存明细" />
    </form>
    <script type="text/javascript">
        var data = <%= jsonTheme %>;
        if (data.length > 0) { document.getElementsByName("ID")[0].value = data[0].ID; document.getElementsByName("ThemeActivityID")[0].value = data[0].ID; }
        var f = document.forms[0], fi = document.forms[1];
        for (var k in (data[0] || {})) if (f[k] && k != "ID" && k != "Status") f[k].value = data[0][k];
        // 提交、保存明细的回答以消息显示，成功后重开本页（带出已存的申报与明细）
        f.onsubmit = fi.onsubmit = function () {
            fetch(this.action, { method: 'POST', body: new URLSearchParams(new FormData(this)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.Code == 100 ? '保存成功' : r.Message || '保存失败'); if (r.Code == 100) location.reload(); });
            return false;
        };
        // 明细的编辑：把该行各格（含隐藏的联系人、电话、协办单位）带入明细表单，ItemID 为该行 dataid，保存明细即修改该条
        document.getElementById("themeItems").onclick = function (e) {
            if (e.target.className != "edit") return;
            var tr = e.target.parentNode.parentNode, names = ["City", "AreaName", "Content", "ContentDate", "ItemType", "Contact", "Tel", "OtherUnit"];
            for (var i = 0; i < names.length; i++) fi[names[i]].value = tr.cells[i].textContent;
            fi.ItemID.value = tr.getAttribute("dataid");
        };
    </script>
</body>
</html>

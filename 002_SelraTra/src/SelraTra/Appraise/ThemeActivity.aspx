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
    </script>
</body>
</html>

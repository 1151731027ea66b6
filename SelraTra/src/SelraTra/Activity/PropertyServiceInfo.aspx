<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.PropertyServiceInfo" %>
<!DOCTYPE html>
<html>
<head><title><%= strTitle %></title></head>
<body>
    <h1><%= strTitle %></h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <form method="post" action="PropertyServiceInfo.aspx?method=save">
        <input type="hidden" name="resourceId" value="<%= HttpUtility.HtmlAttributeEncode(hidResourceId.Value) %>" />
        <input type="hidden" name="id" value="<%= HttpUtility.HtmlAttributeEncode(hidID.Value) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>成立日期 <input type="text" name="EstablishmentDate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EstablishmentDate")) %>" /></p>
        <p>联系人 <input type="text" name="Contacts" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Contacts")) %>" /></p>
        <p>联系电话 <input type="text" name="ContactsPhone" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactsPhone")) %>" /></p>
        <p>从业人员数 <input type="text" name="EmployeeNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EmployeeNum")) %>" /></p>
        <p>在管项目数 <input type="text" name="ProjectNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ProjectNum")) %>" /></p>
        <p>在管面积 <input type="text" name="ServiceArea" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ServiceArea")) %>" /></p>
        <p>是否录入系统（1 是） <input type="text" name="IsEnteringTheSystem" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsEnteringTheSystem")) %>" /></p>
        <p>录入日期 <input type="text" name="EnteringTheSystemDate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EnteringTheSystemDate")) %>" /></p>
        <p>是否建立党组织（1 是） <input type="text" name="IsPartyOrganization" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsPartyOrganization")) %>" /></p>
        <p>联系人职务 <%= ContactsJobTitle %></p>
        <p><input type="submit" value="保存" /></p>
    </form>
    <script type="text/javascript">
        // 保存的回答以消息显示，成功后重开本页（带出在管项目）
        document.querySelector('form[action*="method=save"]').onsubmit = function () {
            fetch(this.action, { method: 'POST', body: new URLSearchParams(new FormData(this)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.Code == 100 ? '保存成功' : r.type == 445 ? '请先登录' : r.Message || '保存失败'); if (r.Code == 100) location.reload(); });
            return false;
        };
    </script>
    <% if (hidID.Value != "") { %><a href="PropertyServiceInfoProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(hidID.Value) %>">在管项目</a><% } %>
    <% if (GetValue("WebResourceActivityID") != "") { %><p><a href="download.aspx?typeId=1&amp;activityTypeId=13&amp;id=<%= GetValue("WebResourceActivityID") %>">导出Word版</a>
        <a href="download.aspx?typeId=2&amp;activityTypeId=13&amp;id=<%= GetValue("WebResourceActivityID") %>">导出项目清单</a></p><% } %>
</body>
</html>

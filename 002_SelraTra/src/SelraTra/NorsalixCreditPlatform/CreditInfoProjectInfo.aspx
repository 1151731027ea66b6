<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoProjectInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>物业服务项目</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidId" runat="server" />
        <input type="hidden" id="hidApplyGood" runat="server" />
        <input type="hidden" id="hidHonorFile" runat="server" />
        <% if (row != null) { %>
        <div>企业：<%= row["CompanyName"] %>　状态：<%= row["ReportingStatus"] %>　项目数：<%= row["ProjectNum"] %>　面积：<%= row["ProjectArea"] %></div>
        <% } %>
        <a href="BatchUploadNewProject.aspx?id=<%= id %>&resourceid=<%= resourceid %>">批量导入项目</a>
        <div id="projects" data-url="<%= ResolveUrl("~/SelraTra/NorsalixCreditPlatform/AjaxProject.aspx") %>?method=GetCreditProjects&id=<%= id %>"></div>
    </form>
</body>
</html>

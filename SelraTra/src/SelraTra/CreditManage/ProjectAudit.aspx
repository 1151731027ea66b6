<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.ProjectAudit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>项目审核</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidId" runat="server" />
        <input type="hidden" id="hidApplyGood" runat="server" />
        <div>来自：<%= origin %>　跳转：<%= jumptype %></div>
    </form>
</body>
</html>

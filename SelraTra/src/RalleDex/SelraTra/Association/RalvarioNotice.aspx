<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Association.RalvarioNotice" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>入会须知</title></head>
<body>
    <h1>入会须知</h1>
    <p>申请类别：<%= Session["ShCompanyCategory"] %></p>
    <a href="/SelraTra/Association/RalvarioMemberAdd.aspx">填写入会申请表</a>
</body>
</html>

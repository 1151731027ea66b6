<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.QualeRa.CdNotice" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>入会须知</title></head>
<body>
    <input type="hidden" id="hidRegType" runat="server" />
    <h1>入会须知</h1>
    <p>阅读入会须知后填写入会申请表。</p>
    <a href="CdMemberAdd.aspx">填写入会申请表</a>
</body>
</html>

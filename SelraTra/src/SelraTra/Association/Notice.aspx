<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.Notice" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>入会须知</title></head>
<body>
<form id="form1" runat="server">
    <input type="hidden" id="hidRegType" runat="server" />
    <h3>入会须知</h3>
    <p>申请入会的单位请先注册账号并登录，在“入会申请”中填写申请表并提交，协会审核通过后成为会员单位。</p>
    <p><a href="Default.aspx">我已阅读，开始申请</a></p>
</form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.RetakePassword_Norsalix" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>找回密码</title></head>
<body>
    <form id="form1" runat="server">
        <p>请与协会联系找回密码。</p>
    </form>
</body>
</html>

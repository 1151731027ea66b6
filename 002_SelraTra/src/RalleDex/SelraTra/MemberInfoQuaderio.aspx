<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.MemberInfoQuaderio" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员信息查询</title></head>
<body>
    <form method="get" action="MemberInfoQuaderio.aspx">
        <input type="hidden" name="Action" value="getinfo" />
        <label>会员编号 <input type="text" name="ID" /></label>
        <button type="submit">查询</button>
    </form>
</body>
</html>

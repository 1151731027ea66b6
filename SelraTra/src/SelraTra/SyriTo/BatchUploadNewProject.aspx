<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.SyriTo.BatchUploadNewProject" %>
<!DOCTYPE html>
<html>
<head><title>项目清单批量导入</title></head>
<body>
    <form method="post" enctype="multipart/form-data" action="BatchUploadNewProject.aspx?developid=<%= HttpUtility.UrlEncode(Request.QueryString["developid"]) %>">
        <input type="file" name="file" /> <input type="submit" value="导入" />
    </form>
</body>
</html>

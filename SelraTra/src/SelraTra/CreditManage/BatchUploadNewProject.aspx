<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.BatchUploadNewProject" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>项目批量导入</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="file" name="file" /> <input type="submit" value="导入" />
    </form>
</body>
</html>

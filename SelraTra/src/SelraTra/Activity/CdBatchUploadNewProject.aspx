<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.CdBatchUploadNewProject" %>
<!DOCTYPE html>
<html>
<head><title>项目清单批量导入</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="file" name="file" /> <input type="submit" value="导入" />
        <asp:PlaceHolder ID="dataHolder" runat="server" />
    </form>
</body>
</html>

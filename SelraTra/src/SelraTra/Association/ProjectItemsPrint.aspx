<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.ProjectItemsPrint" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>物业管理在管项目</title></head>
<body>
    <form id="form2" runat="server">
        <input type="hidden" name="method" value="downword" />
        <input type="submit" value="导出Word" />
    </form>
</body>
</html>

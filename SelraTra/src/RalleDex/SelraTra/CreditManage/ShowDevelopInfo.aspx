<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.CreditManage.ShowDevelopInfo" %>
<%@ Register Src="~/control/hotNews.ascx" TagName="hotNews" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>申报信息</title></head>
<body>
    <form id="form1" runat="server">
        <uc:hotNews ID="hotNews1" runat="server" />
    </form>
</body>
</html>

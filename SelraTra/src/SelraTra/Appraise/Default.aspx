<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Appraise.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="AppraiseList" Src="~/SelraTra/UserControl/AppraiseList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>评优申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h2>可申报的评优活动</h2>
    <uc:AppraiseList ID="MyAppraise1" runat="server" />
    <h2>我的申报</h2>
    <table class="gridlist" id="myAppraise">
        <tr><th>活动</th><th>申报时间</th><th>状态</th><th>审核意见</th><th>操作</th></tr>
        <asp:Repeater ID="rptOrderBook" runat="server">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("Title") %></td>
                    <td><%# Eval("CreateDate", "{0:yyyy-MM-dd HH:mm}") %></td>
                    <td><%# GetStatusName(Eval("Status")) %></td>
                    <td><%# GetRemark(Eval("Status"), Eval("AuditRemark"), Eval("EndAuditRemark")) %></td>
                    <td><%# GetCZString(Eval("Status"), Eval("TypeID"), Eval("ResourceID"), Eval("ID")) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <script type="text/javascript">
        function delActivity(tid, id) {
            var x = new XMLHttpRequest();
            x.open("POST", "Default.aspx?method=delete&tid=" + tid + "&id=" + id, true);
            x.onload = function () { location.reload(); };
            x.send();
        }
    </script>
</body>
</html>

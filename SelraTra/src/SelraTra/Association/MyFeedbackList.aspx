<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.MyFeedbackList" %>
<%@ Register Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" TagPrefix="uc" TagName="NorsalixLeftMenu" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>意见反馈</title></head>
<body>
<uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" />
<form id="formFeedback" runat="server">
    <table>
        <asp:Repeater ID="rptFeedback" runat="server">
            <ItemTemplate><tr><td><%# Eval("FeedbackTitle") %></td><td><%# Eval("FeedbackContent") %></td><td><%# Eval("CreateDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("ReplyContent") %></td>
                <td><button type="button" onclick="del(<%# Eval("ID") %>)">删除</button></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged"></webdiyer:AspNetPager>
    <p>标题 <input id="txtTitle" /> 内容 <textarea id="txtContent"></textarea>
       <button type="button" onclick="save()">提交反馈</button></p>
</form>
<script type="text/javascript">
    var memberID = <%= COSystemLib.Base.PublicFuction.CNullToInt64(Session["WEBUserID"]) %>;
    function save() {
        SelraTra.Association.MyFeedbackList.Save(0, memberID, document.getElementById('txtTitle').value,
            document.getElementById('txtContent').value, function (r) { alert(unescape(r.value)); location.reload(); });
    }
    function del(id) {
        SelraTra.Association.MyFeedbackList.Delete(id, function (r) { alert(unescape(r.value)); location.reload(); });
    }
</script>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="CreditList" Src="~/SelraTra/UserControl/CreditList.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信用等级申报</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <uc:CreditList ID="CreditList1" runat="server" />
        <table>
            <tr><th>申报</th><th>日期</th><th>状态</th><th>操作</th></tr>
            <asp:Repeater ID="rptCredit" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("Title") %></td><td><%# GetDateStr(Eval("CreateDate")) %></td><td><%# GetStatusName(Eval("ID"), Eval("Status"), null, Eval("Bulletin")) %></td><td><%# GetCZString(Eval("ID"), Eval("ResourceID"), Eval("Status"), Eval("Bulletin")) %> <a href="#" onclick="downCredit(<%# Eval("ID") %>);return false;">导出Word版</a></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
    <form id="downForm" method="post" action="../Activity/download.aspx">
        <input type="hidden" name="method" value="downCreditAll" /><input type="hidden" name="ID" id="downID" />
    </form>
    <script type="text/javascript">
        function downCredit(id) { document.getElementById('downID').value = id; document.getElementById('downForm').submit(); }
        function EditBasicInfo(id) { location.href = "creditregisterfirst.aspx?ActivityID=" + id; }
        // 查看：已提交的申报打开即为只读
        function SeeBasicInfo(id) { location.href = "creditregisterfirst.aspx?ActivityID=" + id; }
        // 进度：审核到的级别给出的意见（99 为已公告）
        function SeeProgress(status, opinion) { alert((status == 99 ? "已公告。" : "") + (opinion ? "审核意见：" + opinion : "暂无审核意见")); }
        // 删除填报中的申报，显示回答；成功后重新载入列表
        function DelActivityInfo(a, id) {
            if (!confirm("删除这次申报？")) return;
            var x = new XMLHttpRequest();
            x.open("POST", "?method=del");
            x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            x.onload = function () { var r = JSON.parse(x.responseText); alert(r.msg); if (r.code > 0) location.reload(); };
            x.send("ID=" + id);
        }
    </script>
</body>
</html>

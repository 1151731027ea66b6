<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Integral.Detail1" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>积分明细</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <form id="Form1" runat="server">
        <table class="gridlist" id="integralDetail">
            <tr><th>年度</th><th>积分项目</th><th>分值</th><th>时间</th></tr>
            <asp:Repeater ID="rptIntegral" runat="server">
                <ItemTemplate>
                    <tr<%# GetCssStr(Eval("MemberID")) %>><td><%# Eval("YearTerm") %></td><td><%# Eval("TypeName") %></td><td><%# Eval("TypeValue") %></td><td><%# Eval("CreateDate", "{0:yyyy-MM-dd}") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:LinkButton ID="LinkButton1" runat="server" OnClick="Last">上一页</asp:LinkButton>
        第<asp:Label ID="pagenum" runat="server" />页
        <asp:LinkButton ID="nextPage" runat="server" OnClick="Next">下一页</asp:LinkButton>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyMaterialList" Src="~/SelraTra/UserControl/MyMaterialList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>资料征订</title>
<script type="text/javascript">
    function open_window(id, mid) { window.location = "MaterialBookNews.aspx?bid=" + id + "&mid=" + mid; }
    function ZFwindow(id, mid) { window.open("MaterialPayment.aspx?bid=" + id + "&mid=" + mid); }
</script>
</head>
<body>
<form id="form1" runat="server">
    <% if (RegType == 13) { %><uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><% } else { %><uc:LeftMenu ID="LeftMenu1" runat="server" /><% } %>
    <h3>可征订资料</h3>
    <uc:MyMaterialList ID="MyMaterial1" runat="server" />
    <h3>我的征订单</h3>
    <table id="orderBooks">
        <tr><th>资料</th><th>份数</th><th>金额</th><th>优惠</th><th>下单时间</th><th>状态</th><th>操作</th></tr>
        <asp:Repeater ID="rptOrderBook" runat="server">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("MaterialName") %></td>
                    <td><%# Eval("BookNum") %></td>
                    <td><%# Eval("PayPrice") %></td>
                    <td><%# Eval("DiscountPrice") %></td>
                    <td><%# Eval("CreateDate", "{0:yyyy-MM-dd}") %></td>
                    <td><%# GetPayStatusName(Eval("ID"), Eval("PayStatus")) %></td>
                    <td><%# GetCZString(Eval("ID"), Eval("MaterialOrderID"), Eval("PayStatus"), Eval("TransWay")) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</form>
</body>
</html>

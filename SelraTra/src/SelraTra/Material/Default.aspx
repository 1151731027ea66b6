<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.Default" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" TagPrefix="uc" TagName="NorsalixLeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/MyMaterialList.ascx" TagPrefix="uc" TagName="MyMaterialList" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>资料征订</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" />
        <uc:MyMaterialList ID="MyMaterial1" runat="server" />
        <table>
            <tr><th>资料</th><th>数量</th><th>金额</th><th>订购日期</th><th>状态</th><th>操作</th></tr>
            <asp:Repeater ID="rptOrderBook" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("MaterialName") %></td><td><%# Eval("BookNum") %></td><td><%# Eval("PayPrice") %></td>
                        <td><%# Eval("CreateDate", "{0:yyyy-MM-dd}") %></td>
                        <td><%# GetPayStatusName(Eval("ID"), Eval("PayStatus")) %></td>
                        <td><%# GetCZString(Eval("ID"), Eval("MaterialOrderID"), Eval("PayStatus"), Eval("TransWay")) %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
    <script type="text/javascript">
        function open_window(id, mid) { location = "MaterialBookNews.aspx?mid=" + mid + "&bid=" + id; }
        // 支付：订单状态（getstatus）仍为 0 时进入扫码支付页，否则刷新列表
        function ZFwindow(id, mid) {
            fetch("?method=getstatus&id=" + id, { credentials: "same-origin" }).then(function (r) { return r.text(); }).then(function (s) {
                if (s == "0") location = "MaterialPayment.aspx?bid=" + id + "&mid=" + mid; else { alert("订单状态已变更"); location.reload(); }
            });
        }
    </script>
</body>
</html>

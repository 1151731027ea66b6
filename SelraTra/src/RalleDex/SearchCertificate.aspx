<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchCertificate" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>证书查询</title></head>
<body>
    <ul class="navList">
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <form id="form1" runat="server">
        <input type="text" id="OwnerName" runat="server" />
        <input type="text" id="OwnerCertificateNO" runat="server" />
        <input type="text" id="PostTitle" runat="server" />
        <input type="text" id="bh" runat="server" />
        <asp:DropDownList ID="CertificateType" runat="server"></asp:DropDownList>
        <input type="button" value="查询" onclick="search(this.form)" />
    </form>
    <script type="text/javascript">
        // 查询前先过验证（SearchCertificateVerify 的 CertificateVerify 记下 Cookie），再以条件打开本页
        function search(f) {
            var x = new XMLHttpRequest(), q = [];
            ["OwnerName", "OwnerCertificateNO", "PostTitle", "bh", "CertificateType"].forEach(function (n) { if (f[n].value) q.push(n + "=" + encodeURIComponent(f[n].value)); });
            x.open("POST", "<%= ResolveUrl("~/ajaxpro/RalleDex.SearchCertificateVerify,SelraTra.ashx") %>");
            x.setRequestHeader("X-AjaxPro-Method", "CertificateVerify");
            x.onload = function () { location.href = "SearchCertificate.aspx?" + q.join("&"); };
            x.send("{}");
        }
    </script>
    <div id="CertificateContent" runat="server">
        <img src="<%= URL %>" alt="" />
        <p><%= _OwnerName %> <%= _PostTitle %> <%= _OwnerCertificateNO %> <%= _CompanyName %></p>
        <table>
            <asp:Repeater ID="rptCertsList" runat="server">
                <ItemTemplate><tr><td><%# Eval("KindName") %></td><td><%# Eval("CertificateNumber") %></td><td><%# Eval("CertificateLevel") %></td><td><%# Eval("CertificateValidEndDate", "{0:yyyy-MM-dd}") %></td><td><a href="SearchCertificateVerifyCode.aspx?CertID=<%# Eval("ID") %>">查看证书</a></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
    </div>
    <div id="CertificateContentNull" runat="server">没有查到证书</div>
</body>
</html>

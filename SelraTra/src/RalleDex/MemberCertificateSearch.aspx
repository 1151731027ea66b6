<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.MemberCertificateSearch" %>
<%@ Register Src="~/control/navSearch_hf.ascx" TagPrefix="uc" TagName="navSearch" %>
<%@ Register Src="~/control/hf_hotNews.ascx" TagPrefix="uc" TagName="hotNews" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>资质查询</title></head>
<body>
    <form id="form1" runat="server">
        <uc:navSearch ID="ucNavSearch" runat="server" />
        <h2><asp:Label ID="lblNewsClassName" runat="server" Text="资质查询"></asp:Label></h2>
        <select id="txtCertificateType" runat="server"><option value="">全部</option><option value="010001">物业管理培训</option><option value="020001">专业技术资格</option><option value="030001">工程资质</option></select>
        <select id="selSearchType" runat="server"><option value="name">名称</option><option value="number">证书编号</option><option value="projectName">项目名称</option></select>
        <input type="text" id="txtSearchKey" runat="server" />
        <asp:Button ID="btnSearchM" runat="server" Text="查询" OnClick="btnSearchM_Click" />
        <div id="list1" runat="server"><table>
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><tr><td><%# GetItemIndex() %></td><td><%# Eval("CompanyName") %></td><td><%# Eval("OwnerName") %></td><td><%# Eval("KindName") %></td><td><%# Eval("CertificateNumber") %></td><td><%# Eval("CertificateValidEndDate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table></div>
        <div id="list2" runat="server"><table>
            <asp:Repeater ID="rptNewsList2" runat="server">
                <ItemTemplate><tr><td><%# GetItemIndex() %></td><td><a href="ProjectManagerArchiveInfo.aspx?id=<%# Eval("ID") %>"><%# Eval("ProjectName") %></a></td><td><%# Eval("ProjectManagerName") %></td><td><%# Eval("PropertyManagementCompany") %></td><td><%# Eval("HoldCertificate") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table></div>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
        <% if (IsShow1 == 1 && StrUrl1 != "") { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
        <uc:hotNews ID="hotNews1" runat="server" />
    </form>
</body>
</html>

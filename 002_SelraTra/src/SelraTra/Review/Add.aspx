<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.ReviewAdd" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>企业评审申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>企业评审申报</h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyName" runat="server" />
    <input type="hidden" id="hidMemberType" runat="server" />
    <input type="hidden" id="hidCompanyMemberID" runat="server" />
    <form method="post" action="Add.aspx?method=save&amp;id=<%= HttpUtility.UrlEncode(hidID.Value) %>">
        <input type="hidden" name="resourceID" value="<%= HttpUtility.HtmlAttributeEncode(resourceID) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" /></p>
        <p>地址 <input type="text" name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /></p>
        <p>上年营业收入 <input type="text" name="YearCapital" value="<%= GetValue("YearCapital", 2) %>" /></p>
        <p>会员类型 <select name="MemberType"><% if (mDt != null) foreach (System.Data.DataRow m in mDt.Rows) { %><option value="<%= m["ParamValueID"] %>"<%= Convert.ToString(m["ParamValueID"]) == RealMemberType ? " selected" : "" %>><%= m["ParamValueName"] %></option><% } %></select></p>
        <p>联系人 <%= GetOtherContact() %></p>
        <p><input type="submit" value="保存" /></p>
    </form>
    <% if (hidID.Value != "") { %><a href="ProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(GetValue("DevelopID")) %>">项目清单</a><% } %>
</body>
</html>

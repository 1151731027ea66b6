<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.HzProjectItems" Title="在管项目" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyMemberID" runat="server" />
    <table id="hzProject">
        <tr><th>单位名称</th><td id="CompanyName"><%= GetValue("CompanyName") %></td></tr>
        <tr><th>在管项目个数</th><td id="ManagerProjectNum"><%= GetValue("ManagerProjectNum") %></td><th>在管项目面积</th><td id="ManagerProjectArea"><%= GetValue("ManagerProjectArea") %></td></tr>
        <tr><th>住宅项目个数</th><td id="HouseProjectNum"><%= GetValue("HouseProjectNum") %></td><th>住宅项目面积</th><td id="HouseProjectArea"><%= GetValue("HouseProjectArea") %></td></tr>
        <tr><th>公建项目个数</th><td id="PublicNum"><%= GetValue("PublicNum") %></td><th>公建项目面积</th><td id="PublicArea"><%= GetValue("PublicArea") %></td></tr>
    </table>
    <% if (canSave && view != "1") { %><input type="button" id="btnSave" value="保存" /><% } %>
</asp:Content>

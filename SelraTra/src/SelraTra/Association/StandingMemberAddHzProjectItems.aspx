<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.StandingMemberAddHzProjectItems" Title="协会项目成果（杭州）" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu" runat="server" />
    <h1>协会项目成果</h1>
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyMemberID" runat="server" />
    <div id="state" data-cansave="<%= canSave %>"></div>
    <table>
        <tr><th></th><th>项目个数</th><th>面积（万平方米）</th></tr>
        <tr><td>在管项目</td><td><input type="text" name="ManagerProjectNum" value="<%= GetValue("ManagerProjectNum") %>" /></td><td><input type="text" name="ManagerProjectArea" value="<%= GetValue("ManagerProjectArea") %>" /></td></tr>
        <tr><td>住宅项目</td><td><input type="text" name="HouseProjectNum" value="<%= GetValue("HouseProjectNum") %>" /></td><td><input type="text" name="HouseProjectArea" value="<%= GetValue("HouseProjectArea") %>" /></td></tr>
        <tr><td>公建项目</td><td><input type="text" name="PublicNum" value="<%= GetValue("PublicNum") %>" /></td><td><input type="text" name="PublicArea" value="<%= GetValue("PublicArea") %>" /></td></tr>
    </table>
</asp:Content>

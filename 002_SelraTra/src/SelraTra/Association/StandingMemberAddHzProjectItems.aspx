<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.StandingMemberAddHzProjectItems" Title="协会项目成果（杭州）" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu" runat="server" />
    <h1>协会项目成果</h1>
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyMemberID" runat="server" />
    <div id="state" data-cansave="<%= canSave %>"></div>
    <table>
        <tr><td>项目名称</td><td><input type="text" name="ProjectName" value="<%= GetValue("ProjectName") %>" /></td></tr>
        <tr><td>在管项目数</td><td><input type="text" name="ProjectCount" value="<%= GetValue("ProjectCount") %>" /></td></tr>
        <tr><td>在管面积（万平方米）</td><td><input type="text" name="BuildArea" value="<%= GetValue("BuildArea") %>" /></td></tr>
        <tr><td>获奖项目数</td><td><input type="text" name="AwardCount" value="<%= GetValue("AwardCount") %>" /></td></tr>
        <tr><td>备注</td><td><textarea name="Remark"><%= GetValue("Remark") %></textarea></td></tr>
    </table>
</asp:Content>

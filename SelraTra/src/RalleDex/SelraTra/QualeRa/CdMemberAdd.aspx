<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="RalleDex.SelraTra.QualeRa.CdMemberAdd" Title="入会申请表" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenu.ascx" TagPrefix="uc" TagName="StepMenu" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
<uc:LeftMenu ID="LeftMenu1" runat="server" />
<uc:StepMenu ID="StepMenu1" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <table>
        <tr><td>申请状态</td><td data-status="<%= ent.Status %>"><%= ent.Status %></td></tr>
        <tr><td>单位名称</td><td><input name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></td></tr>
        <tr><td>法定代表人</td><td><input name="LegalPerson" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LegalPerson")) %>" /></td></tr>
        <tr><td>地址</td><td><input name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /></td></tr>
        <tr><td>联系人</td><td><input name="ContactName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactName")) %>" /></td></tr>
        <tr><td>手机</td><td><input name="ContactMobile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMobile")) %>" /></td></tr>
        <tr><td>电子邮箱</td><td><input name="ContactMail" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMail")) %>" /></td></tr>
        <tr><td>成立日期</td><td><input name="FoundDate" type="date" value="<%= GetDateValue("FoundDate") %>" /></td></tr>
        <tr><td>职务</td><td><%= ManagerJob %></td></tr>
        <tr><td>资质等级</td><td><%= ConstructionTable %></td></tr>
        <tr><td>所在省份</td><td><select name="CompanyProvince"><% foreach (System.Data.DataRow p in proTable.Rows) { %><option value="<%= p["AreaName"] %>"><%= p["AreaName"] %></option><% } %></select></td></tr>
    </table>
    <% if (canSave) { %><span class="can-save">可修改</span><% } %>
</asp:Content>

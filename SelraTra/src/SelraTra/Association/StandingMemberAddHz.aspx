<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.StandingMemberAddHz" Title="理事单位注册（杭州）" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu" runat="server" />
    <h1><%= MemberType == "6" ? "常务理事" : "理事" %>单位注册</h1>
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidRegisterType" runat="server" />
    <div id="state" data-cansave="<%= canSave %>" data-membertype="<%= MemberType %>" data-registertype="<%= CRegisterType %>" data-updateuserid="<%= UpdateUserID %>"></div>
    <table>
        <tr><td>单位名称</td><td colspan="5"><input type="text" name="CompanyName" value="<%= GetValue("CompanyName") %>" /></td></tr>
        <tr><td>单位性质</td><td colspan="5"><select name="CompanyType"><option value="" <%= GetSelValue("CompanyType", "") %>></option><option value="1" <%= GetSelValue("CompanyType", "1") %>>国有</option><option value="2" <%= GetSelValue("CompanyType", "2") %>>民营</option><option value="3" <%= GetSelValue("CompanyType", "3") %>>外资</option><option value="0" <%= GetSelValue("CompanyType", "0") %>>其他</option></select></td></tr>
        <tr><td>所在省份</td><td colspan="5"><select name="CompanyProvince"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option value="<%= p["Province"] %>"><%= p["Province"] %></option><% } %></select></td></tr>
        <tr><td>联系人</td><td colspan="5"><input type="text" name="ContactName" value="<%= GetValue("ContactName") %>" /></td></tr>
        <tr><td>联系电话</td><td colspan="5"><input type="text" name="ContactMobile" value="<%= GetValue("ContactMobile") %>" /></td></tr>
        <tr><td>电子邮箱</td><td colspan="5"><input type="text" name="ContactMail" value="<%= GetValue("ContactMail") %>" /></td></tr>
        <tr><td>填表日期</td><td colspan="5"><input type="text" name="CreateDate" value="<%= GetDateValue("CreateDate") %>" /></td></tr>
        <tr><td>单位简介</td><td colspan="5"><textarea name="CompanyInfo"><%= CCompanyInfo %></textarea></td></tr>
        <tr><th colspan="2">获得荣誉时间</th><th colspan="2">荣誉名称</th><th colspan="2">颁发单位</th></tr>
        <%= GetOtherContact() %>
    </table>
</asp:Content>

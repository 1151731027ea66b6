<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" Inherits="SelraTra.ThirdParty.HzThirdParty" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu" runat="server" />
    <h1>第三方服务机构信息</h1>
    <input type="hidden" id="hidID" runat="server" />
    <p>机构名称 <input type="text" name="WorkCompany" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("WorkCompany")) %>" /></p>
    <p>所在省份 <select name="Province"><%= GetSelectProvinces(proTable, GetValue("Province")) %></select></p>
    <table id="region"><%= GetRegionContent() %></table>
    <table id="achievements"><%= GetMainAchievements() %></table>
</asp:Content>

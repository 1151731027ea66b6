<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" Inherits="SelraTra.ThirdParty.HzThirdPartyBusiness" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu" runat="server" />
    <h1>第三方服务机构业务备案</h1>
    <input type="hidden" id="hidID" runat="server" />
    <p>项目名称 <input type="text" name="WorkCompany" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("WorkCompany")) %>" /></p>
    <p>评价单位全称 <input type="text" name="EvaluateFullName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EvaluateFullName")) %>" /></p>
    <p>满意度 <input type="text" name="EvaluateSatisfaction" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EvaluateSatisfaction")) %>" /></p>
    <p>评价日期 <input type="text" name="EvaluateDate" value="<%= GetDateValue("EvaluateDate") %>" /></p>
</asp:Content>

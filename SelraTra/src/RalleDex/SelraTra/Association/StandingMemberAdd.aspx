<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Association.StandingMemberAdd" Title="理事推荐表" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><uc:HfLeftMenu ID="HfLeftMenu1" runat="server" />
    <h1><span id="spanMemberType" runat="server"></span>推荐表</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidType" runat="server" />
    <input type="hidden" id="hidRecommenFile" runat="server" />
    <div data-status="<%= Status %>" data-file="<%= RecommenFile %>"></div>
    <table>
        <tr><td>单位名称</td><td><input type="text" id="txtCompanyName" runat="server" /></td></tr>
        <tr><td>资质等级</td><td><asp:DropDownList ID="ddlQuality" runat="server" /></td></tr>
        <tr><td>联系人</td><td><input type="text" id="txtContactName" runat="server" /></td></tr>
        <tr><td>联系人职务</td><td><%= ContactJob %></td></tr>
        <tr><td>电子邮箱</td><td><input type="text" id="txtContactMail" runat="server" /></td></tr>
        <tr><td>电话</td><td><input type="text" id="txtContactTelePhone" runat="server" /></td></tr>
        <tr><td>手机</td><td><input type="text" id="txtContactMobile" runat="server" /></td></tr>
        <tr><td>被推荐人</td><td><input type="text" id="txtDutyName" runat="server" /></td></tr>
        <tr><td>职务</td><td><asp:DropDownList ID="selJobTitle" runat="server" /></td></tr>
        <tr <%= otherStyle %>><td>其他职务</td><td><input type="text" id="txtOtherJob" runat="server" /></td></tr>
        <tr><td>政治面貌</td><td><input type="text" id="txtPolitical" runat="server" /></td></tr>
        <tr><td>民族</td><td><input type="text" id="txtNation" runat="server" /></td></tr>
        <tr><td>学历</td><td><input type="text" id="txtDutyEducation" runat="server" /></td></tr>
        <tr><td>技术职称</td><td><input type="text" id="txtTechnical" runat="server" /></td></tr>
        <tr><td>手机</td><td><input type="text" id="txtMobile" runat="server" /></td></tr>
        <tr><td>电子邮箱</td><td><input type="text" id="txtDutyMail" runat="server" /></td></tr>
        <tr><td>传真</td><td><input type="text" id="txtFax" runat="server" /></td></tr>
        <tr><td>电话</td><td><input type="text" id="txtPhone" runat="server" /></td></tr>
        <tr><td>个人简历</td><td><textarea id="txtDutyResume" runat="server"></textarea></td></tr>
        <tr><td>推荐意见</td><td><textarea id="txtRecommendRemark" runat="server"></textarea></td></tr>
    </table>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Association.CdMemberLevelApply" Title="入会推荐表（成都）" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>入会推荐表</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidType" runat="server" />
    <input type="hidden" id="RecommenFile" runat="server" />
    <div data-status="<%= Status %>" data-applytype="<%= ApplyType %>" data-file="<%= RecommenFiles %>"></div>
    <table>
        <tr><td>单位名称</td><td><input type="text" id="txtCompanyName" runat="server" /></td></tr>
        <tr><td>通讯地址</td><td><input type="text" id="txtContactAddress" runat="server" /></td></tr>
        <tr><td>联系人</td><td><input type="text" id="txtContactName" runat="server" /></td></tr>
        <tr><td>电话</td><td><input type="text" id="txtContactTelePhone" runat="server" /></td></tr>
        <tr><td>手机</td><td><input type="text" id="txtContactMobile" runat="server" /></td></tr>
        <tr><td>是否建立党组织</td><td><input type="radio" name="ExistBuildParty" value="1" id="ExistBuildParty1" runat="server" />是 <input type="radio" name="ExistBuildParty" value="0" id="ExistBuildParty0" runat="server" />否</td></tr>
        <tr><td>党组织名称</td><td><input type="text" id="txtPartyName" runat="server" /></td></tr>
        <tr><td>意向职位</td><td>
            <input type="radio" name="WillingPosition" value="6" id="WillingPosition6" runat="server" />常务理事
            <input type="radio" name="WillingPosition" value="5" id="WillingPosition5" runat="server" />理事
            <input type="radio" name="WillingPosition" value="4" id="WillingPosition4" runat="server" />副会长
            <input type="radio" name="WillingPosition" value="3" id="WillingPosition3" runat="server" />会长</td></tr>
        <tr><td>被推荐人</td><td><input type="text" id="txtDutyName" runat="server" /></td></tr>
        <tr><td>职务</td><td><asp:DropDownList ID="selJobTitle" runat="server" /></td></tr>
        <tr <%= otherStyle %>><td>其他职务</td><td><input type="text" id="txtOtherJob" runat="server" /></td></tr>
        <tr><td>身份证号</td><td><input type="text" id="txtDutyIDCard" runat="server" /></td></tr>
        <tr><td>性别</td><td><select id="txtSex" runat="server"><option value=""></option><option value="男">男</option><option value="女">女</option></select></td></tr>
        <tr><td>政治面貌</td><td><select id="txtPolitical" runat="server"><option value=""></option><option value="中共党员">中共党员</option><option value="民主党派">民主党派</option><option value="群众">群众</option></select></td></tr>
        <tr><td>学历</td><td><input type="text" id="txtDutyEducation" runat="server" /></td></tr>
        <tr><td>技术职称</td><td><input type="text" id="txtTechnical" runat="server" /></td></tr>
        <tr><td>手机</td><td><input type="text" id="txtMobile" runat="server" /></td></tr>
        <tr><td>移动电话</td><td><input type="text" id="txtDutyMobile" runat="server" /></td></tr>
        <tr><td>传真</td><td><input type="text" id="txtFax" runat="server" /></td></tr>
        <tr><td>电话</td><td><input type="text" id="txtPhone" runat="server" /></td></tr>
        <tr><td>个人简历</td><td><textarea id="txtDutyResume" runat="server"></textarea></td></tr>
        <tr><td>推荐意见</td><td><textarea id="txtRecommendRemark" runat="server"></textarea></td></tr>
    </table>
</asp:Content>

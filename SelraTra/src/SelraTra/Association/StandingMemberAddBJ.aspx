<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.StandingMemberAddBJ" Title="理事推荐表（北京）" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1><span id="spanMemberType" runat="server"></span>推荐表</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidType" runat="server" />
    <input type="hidden" id="hidRecommenFile" runat="server" />
    <div data-status="<%= Status %>" data-file="<%= RecommenFile %>"></div>
    <table>
        <tr><td>单位名称</td><td><input type="text" id="txtCompanyName" runat="server" /></td></tr>
        <tr><td>单位性质</td><td><select id="CompanyType" runat="server"><option value=""></option><option value="1">国有</option><option value="2">民营</option><option value="3">外资</option><option value="0">其他</option></select></td></tr>
        <tr><td>联系人</td><td><input type="text" id="txtContactName" runat="server" /></td></tr>
        <tr><td>联系电话</td><td><input type="text" id="txtContactMobile" runat="server" /></td></tr>
        <tr><td>年营业收入</td><td><input type="text" id="txtYearTotalRevenue" runat="server" /></td></tr>
        <tr><td>纳税额</td><td><input type="text" id="txtPayTaxes" runat="server" /></td></tr>
        <tr><td>市内管理面积</td><td><input type="text" id="txtCityManageArea" runat="server" /></td></tr>
        <tr><td>市外管理面积</td><td><input type="text" id="txtOutManageArea" runat="server" /></td></tr>
        <tr><td>被推荐人</td><td><input type="text" id="txtDutyName" runat="server" /></td></tr>
        <tr><td>性别</td><td><input type="text" id="Sex" runat="server" /></td></tr>
        <tr><td>出生日期</td><td><input type="text" id="Birthday" runat="server" /></td></tr>
        <tr><td>政治面貌</td><td><input type="text" id="txtPolitical" runat="server" /></td></tr>
        <tr><td>职务</td><td><asp:DropDownList ID="selJobTitle" runat="server" /></td></tr>
        <tr <%= otherStyle %>><td>其他职务</td><td><input type="text" id="txtOtherJob" runat="server" /></td></tr>
        <tr><td>在职状态</td><td><select id="JobStatus" runat="server"><option value=""></option><option value="在职">在职</option><option value="退休">退休</option></select></td></tr>
        <tr><td>职级</td><td><select id="JobRank" runat="server"><option value=""></option><option value="正职">正职</option><option value="副职">副职</option></select></td></tr>
        <tr><td>审核人</td><td><input type="text" id="CheckName" runat="server" /></td></tr>
        <tr><td>审核日期</td><td><input type="text" id="CheckDate" runat="server" /></td></tr>
        <tr><td>手机</td><td><input type="text" id="txtMobile" runat="server" /></td></tr>
        <tr><td>学历</td><td><input type="text" id="txtDutyEducation" runat="server" /></td></tr>
        <tr><td>技术职称</td><td><input type="text" id="txtTechnical" runat="server" /></td></tr>
        <tr><td>传真</td><td><input type="text" id="txtFax" runat="server" /></td></tr>
        <tr><td>电话</td><td><input type="text" id="txtPhone" runat="server" /></td></tr>
        <tr><td>个人简历</td><td><textarea id="txtDutyResume" runat="server"></textarea></td></tr>
        <tr><td>上届人大代表</td><td><input type="text" id="txtLastPeopleDeputy" runat="server" /></td></tr>
        <tr><td>本届人大代表</td><td><input type="text" id="txtNewPeopleDeputy" runat="server" /></td></tr>
        <tr><td>上届政协委员</td><td><input type="text" id="txtLastPoliticalCommissar" runat="server" /></td></tr>
        <tr><td>本届政协委员</td><td><input type="text" id="txtNewPoliticalCommissar" runat="server" /></td></tr>
        <tr><td>其他社会职务</td><td><input type="text" id="txtOtherSocietyPost" runat="server" /></td></tr>
        <tr><td>推荐意见</td><td><textarea id="txtRecommendRemark" runat="server"></textarea></td></tr>
    </table>
    <table>
        <tr><td>党建单位</td><td><span id="txtPartyCompanyName" runat="server"></span></td></tr>
        <tr><td>单位性质</td><td><span id="txtPartyCompanyNature" runat="server"></span></td></tr>
        <tr><td>是否建立党组织</td><td><span id="HasBuiltParty" runat="server"></span></td></tr>
        <tr><td>党组织名称</td><td><span id="txtPartyName" runat="server"></span></td></tr>
        <tr><td>党员人数</td><td><span id="txtPartyMemberNum" runat="server"></span></td></tr>
        <tr><td>流动党员人数</td><td><span id="txtPartyMemberFloatingNum" runat="server"></span></td></tr>
        <tr><td>党组织联系电话</td><td><span id="txtPartyContactPhone" runat="server"></span></td></tr>
        <tr><td>上级党组织</td><td><span id="txtParentPartyName" runat="server"></span></td></tr>
        <tr><td>备注</td><td><span id="txtPartyRemark" runat="server"></span></td></tr>
    </table>
</asp:Content>

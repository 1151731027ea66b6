<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.StandingMemberAddNorsalix" Title="理事推荐表" %>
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
        <tr><td>联系人</td><td><input type="text" id="txtContactName" runat="server" /></td></tr>
        <tr><td>联系人职务</td><td><input type="text" id="txtContactJob" runat="server" /></td></tr>
        <tr><td>电子邮箱</td><td><input type="text" id="txtContactMail" runat="server" /></td></tr>
        <tr><td>联系电话</td><td><input type="text" id="txtContactMobile" runat="server" /></td></tr>
        <tr><td>单位类型其他</td><td><input type="text" id="txtCompanyType200" runat="server" /></td></tr>
        <tr><td>职务</td><td><input type="text" id="txtDutyName" runat="server" /></td></tr>
        <tr><td>职称</td><td><input type="text" id="txtJobTitleNew" runat="server" /></td></tr>
        <tr><td>出生日期</td><td><input type="text" id="Birthday" runat="server" /></td></tr>
        <tr><td>政治面貌</td><td><input type="text" id="txtPolitical" runat="server" /></td></tr>
        <tr><td>手机</td><td><input type="text" id="txtMobile" runat="server" /></td></tr>
        <tr><td>毕业院校</td><td><input type="text" id="txtGraduationSchool" runat="server" /></td></tr>
        <tr><td>技术职称</td><td><input type="text" id="txtTechnical" runat="server" /></td></tr>
        <tr><td>单位类型</td><td><select id="CompanyType" runat="server"><option value=""></option><option value="1">国有</option><option value="2">民营</option><option value="3">外资</option><option value="0">其他</option></select></td></tr>
        <tr><td>性别</td><td><select id="selSex" runat="server"><option value=""></option><option value="男">男</option><option value="女">女</option></select></td></tr>
        <tr><td>学历</td><td><select id="selDutyEducation" runat="server"><option value=""></option><option value="大专">大专</option><option value="本科">本科</option><option value="硕士">硕士</option><option value="博士">博士</option></select></td></tr>
        <tr <%= otherStyle %>><td>其他职务</td><td><textarea id="txtOtherJobTitle" runat="server"></textarea></td></tr>
        <tr><td>推荐意见</td><td><textarea id="txtRecommendRemark" runat="server"></textarea></td></tr>
    </table>
    <table>
        <tr><th>起止时间</th><th>工作单位</th><th>职务</th></tr>
        <tr><td><input type="text" id="txtWorkDate1" runat="server" /></td><td><input type="text" id="txtWorkCompany1" runat="server" /></td><td><input type="text" id="txtWorkJob1" runat="server" /></td></tr>
        <tr><td><input type="text" id="txtWorkDate2" runat="server" /></td><td><input type="text" id="txtWorkCompany2" runat="server" /></td><td><input type="text" id="txtWorkJob2" runat="server" /></td></tr>
        <tr><td><input type="text" id="txtWorkDate3" runat="server" /></td><td><input type="text" id="txtWorkCompany3" runat="server" /></td><td><input type="text" id="txtWorkJob3" runat="server" /></td></tr>
        <tr><td><input type="text" id="txtWorkDate4" runat="server" /></td><td><input type="text" id="txtWorkCompany4" runat="server" /></td><td><input type="text" id="txtWorkJob4" runat="server" /></td></tr>
        <tr><td><input type="text" id="txtWorkDate5" runat="server" /></td><td><input type="text" id="txtWorkCompany5" runat="server" /></td><td><input type="text" id="txtWorkJob5" runat="server" /></td></tr>
        <tr><td><input type="text" id="txtWorkDate6" runat="server" /></td><td><input type="text" id="txtWorkCompany6" runat="server" /></td><td><input type="text" id="txtWorkJob6" runat="server" /></td></tr>
    </table>
</asp:Content>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Training.TrainingInfo_norsalix" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>培训报名</title></head>
<body>
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" />
    <uc:HfLeftMenu ID="HfLeftMenu1" runat="server" />
    <form id="form1" runat="server">
        <asp:Label ID="lblMsg" runat="server" Visible="false" />
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <h1 class="title"><%# Eval("Title") %></h1>
                <div class="content"><%# Eval("Content") %></div>
                <div id="trainingClass"><%# Eval("TrainingClass") %></div>
            </ItemTemplate>
        </asp:Repeater>
        <input type="file" id="Photo" runat="server" />
        <asp:DropDownList ID="Cooperate" runat="server" />
        <select id="EducationHidden" runat="server"></select>
        <select id="MajorHidden" runat="server"></select>
        <select id="JobTitleHidden" runat="server"></select>
        <select id="JobTitleHidden2" runat="server"></select>
        <div id="divHotelName" runat="server"></div>
        <div id="divHotelDays" runat="server"></div>
        <script type="text/javascript">
            var MJSON = <%= MJSON %>;
            var TJSON = <%= TJSON %>;
            var NJSON = <%= NJSON %>;
            var BillJSON = <%= BillJSON %>;
            var TrainJson = <%= TrainJson %>;
            var IsShowHotel = '<%= IsShowHotel %>';
            var IsShowCerMailAddr = '<%= IsShowCerMailAddr %>';
            var HotelDateModify = '<%= HotelDateModify %>';
            var IsHotelFeeUnion = '<%= IsHotelFeeUnion %>';
            var IsStatus = '<%= IsStatus %>';
            var ContactMobile = '<%= ContactMobile %>';
            var ContactName = '<%= ContactName %>';
            var CerMailAddr = '<%= CerMailAddr %>';
            var method = '<%= method %>';
            var MRegister = '<%= MRegister %>';
            var CertificateSendType = '<%= CertificateSendType %>';
            var CertificateAddress = '<%= CertificateAddress %>';
            var InvoiceSendType = '<%= InvoiceSendType %>';
            var InvoiceSendAddress = '<%= InvoiceSendAddress %>';
            var InvoiceSendPName = '<%= InvoiceSendPName %>';
            var InvoiceSendMobile = '<%= InvoiceSendMobile %>';
            var CerMailPName = '<%= CerMailPName %>';
            var CerMailMobile = '<%= CerMailMobile %>';
            var IsShowFileAttach = '<%= IsShowFileAttach %>';
            var IsShowInvoice = '<%= IsShowInvoice %>';
            var WarmTips = '<%= WarmTips %>';
        </script>
    </form>
    <form id="regForm" method="post" action="?method=save" onsubmit="return saveRegist(this)">
        <input type="hidden" name="rid" /><input type="hidden" name="valList" /><input type="hidden" name="BillList" />
        <input type="hidden" name="MRegister" value="<%= MRegister %>" /><input type="hidden" name="IsShowHotel" value="<%= IsShowHotel %>" />
        <input type="hidden" name="HotelID" value="0" /><input type="hidden" name="DateList" />
        <input type="hidden" name="Cooperate" /><input type="hidden" name="ctype" value="<%= method == "edit" ? "edit" : "" %>" />
        <fieldset class="person"><legend>报名人员</legend>
            姓名 <input name="MemberName" /> 性别 <select name="Sex"><option>男</option><option>女</option></select> 邮箱 <input name="Email" />
            职务 <select name="JobTitle"></select> 其他职务 <input name="OtherJobTitle" /><input type="hidden" name="ComPanyName" /> 区县 <input name="District" />
            项目名称 <input name="OfficeProjectName" /> 项目地址 <input name="OfficeProjectAddress" /> 手机 <input name="Mobile" /> 电话 <input name="Phone" /><input type="hidden" name="Unused" />
            税号 <input name="TaxRegistNo" /> 单位电话 <input name="EntPhone" /> 开户账号 <input name="TaxRegistBankAccount" /> 开户行 <input name="TaxRegistBank" />
            身份证号 <input name="RegisterID" /> 任职年限 <input name="JobTitleYears" /> 家庭住址 <input name="HomeAddress" /> 住宿 <select name="Is_Hotel"><option value="0">不住</option><option value="1">标准单人间</option><option value="2">标准双人间</option></select>
            年龄 <input name="Age" /> 学历 <input name="Education" /> 民族 <input name="Nation" /> 专业 <input name="Major" /> 出生日期 <input name="BirthDay" /> 联系地址 <input name="Address" />
        </fieldset>
        <input type="button" value="添加人员" onclick="addPerson()" />
        <fieldset class="contact"><legend>联系人与寄送</legend>
            联系人 <input name="ContactName" value="<%= ContactName %>" /> 手机 <input name="ContactMobile" value="<%= ContactMobile %>" />
            证书寄送方式 <input name="CertificateSendType" value="<%= CertificateSendType %>" /> 地址 <input name="CertificateAddress" value="<%= CertificateAddress %>" />
            发票寄送方式 <input name="InvoiceSendType" value="<%= InvoiceSendType %>" /> 地址 <input name="InvoiceSendAddress" value="<%= InvoiceSendAddress %>" />
            联系人 <input name="InvoiceSendPName" value="<%= InvoiceSendPName %>" /> 电话 <input name="InvoiceSendMobile" value="<%= InvoiceSendMobile %>" />
            证书联系人 <input name="CerMailPName" value="<%= CerMailPName %>" /> 电话 <input name="CerMailMobile" value="<%= CerMailMobile %>" /> 证书邮寄地址 <input name="CerMailAddr" value="<%= CerMailAddr %>" />
            <input type="button" value="以往信息" onclick="oldInfo(this.form)" /> <span id="oldReg"></span>
        </fieldset>
        <fieldset class="bill"><legend>发票</legend><input type="hidden" name="Invoice0" />
            单位 <input name="BillCompanyName0" /> 税号 <input name="BillTaxpayer0" /> 人数 <input name="BillPeopleNum0" /> 金额 <input name="BillMoney0" />
            地址 <input name="BillAddress0" /> 电话 <input name="BillPhone0" /> 开户行 <input name="BillBank0" /> 账号 <input name="BillCredit0" /> 邮箱 <input name="BillMail0" /> 联系人 <input name="BillContact0" />
        </fieldset>
        <input type="submit" value="提交报名" />
        <% if (MRegister > 0) { %><a href="?method=NewList&amp;id=<%= MRegister %>">报名人员</a> <a href="?method=del&amp;ID=<%= MRegister %>" onclick="return confirm('删除这次报名？')">删除报名</a><% } %>
    </form>
    <script type="text/javascript" src="TrainingInfo.js"></script>
</body>
</html>

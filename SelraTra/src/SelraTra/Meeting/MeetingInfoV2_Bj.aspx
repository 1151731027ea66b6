<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Meeting.MeetingInfoV2_Bj" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="RegisterForm" Src="~/SelraTra/Meeting/RegisterForm.ascx" %>
<!DOCTYPE html>
<html>
<head><title>会议报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <form id="form1" runat="server">
        <select id="EducationHidden" runat="server"></select>
        <select id="MajorHidden" runat="server"></select>
        <select id="JobTitleHidden" runat="server"></select>
        <script type="text/javascript">
            var MJSON = <%= MJSON %>;
            var TJSON = <%= TJSON %>;
            var NJSON = <%= NJSON %>;
            var BillJSON = <%= BillJSON %>;
            var TrainJson = <%= TrainJson %>;
            var IsShowHotel = '<%= IsShowHotel %>';
            var HotelDateModify = '<%= HotelDateModify %>';
            var IsHotelFeeUnion = '<%= IsHotelFeeUnion %>';
            var IsShowMeals = '<%= IsShowMeals %>';
            var IsShowVisit = '<%= IsShowVisit %>';
            var IsMeetSite = '<%= IsMeetSite %>';
            var IsInvoice = '<%= IsInvoice %>';
            var IsWMeal = '<%= IsWMeal %>';
            var MRegister = '<%= MRegister %>';
            var IsStatus = '<%= IsStatus %>';
            var method = '<%= method %>';
            var BillType = '<%= BillType %>';
            var BillMail = '<%= BillMail %>';
            var BillTaxpayer = '<%= BillTaxpayer %>';
            var BillAddress = '<%= BillAddress %>';
            var BillCredit = '<%= BillCredit %>';
            var IsShowFileAttach = '<%= IsShowFileAttach %>';
            var fileAttach = '<%= fileAttach %>';
        </script>
    </form>
    <form id="regForm" method="post" action="?method=registeredit" onsubmit="return _reg.register()">
        <asp:Label ID="lblMsg" runat="server" Visible="false" />
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <h1 class="title"><%# Eval("Title") %></h1>
                <div class="content"><%# Eval("Content") %></div>
                <%# GetFileList(Eval("FileID")) %>
                <div id="trainingClass"><%# Eval("TrainingClass") %></div>
            </ItemTemplate>
        </asp:Repeater>
        <div id="divWarmTips" runat="server"></div>
        <div id="divTrainDays" runat="server"></div>
        <div id="divHotelName" runat="server"></div>
        <div id="divHotelDays" runat="server"></div>
        <input type="hidden" id="InDate" runat="server" />
        <input type="hidden" id="OutDate" runat="server" />
        <input type="hidden" id="LunchFee" runat="server" />
        <input type="hidden" id="HotelMealsFee" runat="server" />
        <uc:RegisterForm ID="RegisterForm1" runat="server" />
    </form>
</body>
</html>

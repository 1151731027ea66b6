<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Training.GdTraning.TrainingInfo_gd" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>培训报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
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
        </script>
    </form>
</body>
</html>

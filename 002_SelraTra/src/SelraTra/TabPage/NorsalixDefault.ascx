<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.TabPage.NorsalixDefault" %>
<%@ Register TagPrefix="uc" TagName="MemberNotice" Src="~/SelraTra/UserControl/MemberNotice.ascx" %>
<uc:MemberNotice ID="MemberNotice1" runat="server" />
<div id="memberStatus" data-status="<%= mstatus %>" data-membertype="<%= memberType2 %>" data-years="<%= membermonth %>" data-depid="<%= depid %>"></div>
<script type="text/javascript">
    var JsonCompany = <%= JsonCompany %>;
    var MemberRecommandStatus = <%= MemberRecommandStatus %>;
</script>

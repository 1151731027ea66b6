<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Meeting.NorsalixMeetingDefault" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixMeetingList" Src="~/SelraTra/UserControl/NorsalixMeetingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixMyMeetingList" Src="~/SelraTra/UserControl/NorsalixMyMeetingList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>会议报名</title></head>
<body>
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu" runat="server" />
    <uc:HfLeftMenu ID="HfLeftMenu" runat="server" />
    <form id="form1" runat="server">
        <h2>会议</h2>
        <uc:NorsalixMeetingList ID="NorsalixMeetingList" runat="server" />
        <h2>我的会议报名</h2>
        <uc:NorsalixMyMeetingList ID="NorsalixMyMeetingList" runat="server" />
    </form>
</body>
</html>

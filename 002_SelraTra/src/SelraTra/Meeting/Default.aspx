<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Meeting.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="MeetingList" Src="~/SelraTra/UserControl/MeetingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyMeetingList" Src="~/SelraTra/UserControl/MyMeetingList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>会议报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <form id="form1" runat="server">
        <h2>会议</h2>
        <uc:MeetingList ID="MeetingList" runat="server" />
        <h2>我的会议报名</h2>
        <uc:MyMeetingList ID="MyMeeting1" runat="server" />
    </form>
</body>
</html>

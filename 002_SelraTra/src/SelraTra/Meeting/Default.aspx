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
    <div id="trwindow"></div>
    <script type="text/javascript" src="<%= ResolveUrl("~/ajaxpro/SelraTra.Meeting.AjaxWeb,SelraTra.ashx") %>"></script>
    <script type="text/javascript">
        var _window = {
            show: function (html) { document.getElementById('trwindow').innerHTML = html; },
            hide: function () { document.getElementById('trwindow').innerHTML = ''; }
        };
        // the actions of my registrations list: change (on the meeting page of the association), delete, attendees with their QR codes
        var _trclass = {
            edit: function (page, id) { location.href = page + '.aspx?method=edit&cid=' + id; },
            ZzsEdit: function (id) { _trclass.edit('ZzsMeetingInfo', id); },
            NorsalixEdit: function (id) { _trclass.edit('MeetingInfoV2_Norsalix', id); },
            BJEdit: function (id) { _trclass.edit('MeetingInfoV2_Bj', id); },
            WhEdit: function (id) { _trclass.edit('MeetingInfoV2_wh', id); },
            GdEdit: function (id) { _trclass.edit('MeetingInfoV2', id); },
            CdEdit: function (id) { _trclass.edit('MeetingInfoV2', id); },
            GyEdit: function (id) { _trclass.edit('MeetingInfoV2', id); },
            NewEdit: function (id) { _trclass.edit('MeetingInfoV2', id); },
            del: function (id) {
                if (!confirm('删除这条报名？')) return;
                SelraTra.Meeting.AjaxWeb.DelMemberRegister(id, function (r) {
                    alert(r.error ? r.error.Message : unescape(/text:"([^"]*)"/.exec(r.value)[1]));
                    location.reload();
                });
            },
            // the view is built by AjaxWeb.aspx itself (GetNewRegisterView reads the site's folder from the request)
            NewList: function (id) {
                var x = new XMLHttpRequest();
                x.open('GET', 'AjaxWeb.aspx?method=NewList&ID=' + id);
                x.onload = function () { _window.show(x.responseText); };
                x.send();
            },
            ShowQC: function (id) {
                var imgs = document.getElementsByName('QCimg');
                for (var i = 0; i < imgs.length; i++) imgs[i].style.display = imgs[i].getAttribute('member') == id ? '' : 'none';
            }
        };
    </script>
</body>
</html>

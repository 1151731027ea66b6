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
    <div id="trwindow"></div>
    <script type="text/javascript" src="<%= ResolveUrl("~/ajaxpro/SelraTra.Meeting.AjaxWeb,SelraTra.ashx") %>"></script>
    <script type="text/javascript">
        var _window = {
            show: function (html) { document.getElementById('trwindow').innerHTML = html; },
            hide: function () { document.getElementById('trwindow').innerHTML = ''; }
        };
        // 我的会议报名 (UserControl NorsalixMyMeetingList): a registration opens for change on the association's meeting page,
        // 删除 drops it, 下载报到二维码 shows its people with their QR codes (the view AjaxWeb.aspx builds)
        var _trclass = {
            NorsalixEdit: function (id) { location.href = 'MeetingInfoV2_Norsalix.aspx?method=edit&cid=' + id; },
            del: function (id) {
                if (!confirm('删除这条报名？')) return;
                SelraTra.Meeting.AjaxWeb.DelMemberRegister(id, function (r) {
                    alert(r.error ? r.error.Message : unescape(/text:"([^"]*)"/.exec(r.value)[1]));
                    location.reload();
                });
            },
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

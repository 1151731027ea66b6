<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.GyDefault" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="StepMenu" Src="~/SelraTra/UserControl/StepMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="MemberNotice" Src="~/SelraTra/UserControl/MemberNotice.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityList" Src="~/SelraTra/UserControl/ActivityList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MeetingList" Src="~/SelraTra/UserControl/MeetingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixMeetingList" Src="~/SelraTra/UserControl/NorsalixMeetingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyMaterialList" Src="~/SelraTra/UserControl/MyMaterialList.ascx" %>
<%@ Register TagPrefix="uc" TagName="TrainingList" Src="~/SelraTra/UserControl/TrainingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ServiceBox" Src="~/SelraTra/UserControl/ServiceBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixDefault" Src="~/SelraTra/TabPage/NorsalixDefault.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixMyMeetingList" Src="~/SelraTra/TabPage/NorsalixMyMeetingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyTrainingList" Src="~/SelraTra/TabPage/MyTrainingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="PractitionersInfoList" Src="~/SelraTra/UserControl/PractitionersInfoList.ascx" %>
<%@ Register TagPrefix="uc" TagName="PractitionersInfoTab" Src="~/SelraTra/TabPage/PractitionersInfoList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyFeeList" Src="~/SelraTra/UserControl/MyFeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="BillList" Src="~/SelraTra/TabPage/BillList.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员中心</title></head>
<body>
    <form id="form1" runat="server">
        <% if (RegType == 10) { %><uc:HfLeftMenu ID="HfLeftMenu1" runat="server" /><% } else if (RegType == 13) { %><uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><% } else { %><uc:LeftMenu ID="LeftMenu1" runat="server" /><% } %>
        <uc:StepMenu ID="StepMenu1" runat="server" />
        <uc:MemberNotice ID="MemberNotice1" runat="server" />
        <uc:ServiceBox ID="ServiceBox1" runat="server" />
        <uc:ServiceBox ID="ServiceBox2" runat="server" />
        <h3>最新通知</h3>
        <ul>
            <asp:Repeater ID="rptMessage" runat="server">
                <ItemTemplate><li><a href="/NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <h3>会员</h3><uc:NorsalixDefault ID="TabPage1" runat="server" />
        <h3>活动</h3><uc:ActivityList ID="ActivityList" runat="server" />
        <h3>会议</h3><uc:MeetingList ID="MeetingList" runat="server" /><uc:NorsalixMeetingList ID="NorsalixMeetingList" runat="server" />
        <h3>我的会议</h3><uc:NorsalixMyMeetingList ID="TabPage3" runat="server" />
        <h3>培训</h3><uc:TrainingList ID="TrainingList" runat="server" />
        <h3>我的培训</h3><uc:MyTrainingList ID="TabPage4" runat="server" />
        <h3>从业信息</h3><uc:PractitionersInfoList ID="PractitionersInfoList" runat="server" /><uc:PractitionersInfoTab ID="TabPage5" runat="server" />
        <h3>资料</h3><uc:MyMaterialList ID="MyMaterial1" runat="server" /><uc:MyMaterialList ID="MyMaterial" runat="server" />
        <h3>会费</h3><uc:MyFeeList ID="MyFee" runat="server" />
        <h3>票据</h3><uc:BillList ID="TabPage8" runat="server" />
    </form>
    <div id="trwindow"></div>
    <script type="text/javascript" src="<%= ResolveUrl("~/ajaxpro/SelraTra.Meeting.AjaxWeb,SelraTra.ashx") %>"></script>
    <script type="text/javascript">
        var _window = {
            show: function (html) { document.getElementById('trwindow').innerHTML = html; },
            hide: function () { document.getElementById('trwindow').innerHTML = ''; }
        };
        // 我的会议 (TabPage NorsalixMyMeetingList): a registration opens for change on the association's meeting page,
        // 删除 drops it, 下载报到二维码 shows its people with their QR codes (the view Meeting/AjaxWeb.aspx builds)
        var _trclass = {
            NorsalixEdit: function (id) { location.href = 'Meeting/MeetingInfoV2_Norsalix.aspx?method=edit&cid=' + id; },
            NorsalixEdit_Defult: function (id) { _trclass.NorsalixEdit(id); },
            del: function (id) {
                if (!confirm('删除这条报名？')) return;
                SelraTra.Meeting.AjaxWeb.DelMemberRegister(id, function (r) {
                    alert(r.error ? r.error.Message : unescape(/text:"([^"]*)"/.exec(r.value)[1]));
                    location.reload();
                });
            },
            NewList_Defult: function (id) {
                var x = new XMLHttpRequest();
                x.open('GET', 'Meeting/AjaxWeb.aspx?method=NewList&ID=' + id);
                x.onload = function () { _window.show(x.responseText.replace(/src='QCodeImg\//g, "src='Meeting/QCodeImg/")); }; // its images sit beside it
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

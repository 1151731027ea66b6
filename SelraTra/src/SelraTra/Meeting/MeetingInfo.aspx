<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Meeting.MeetingInfo" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>会议报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <form id="form1" runat="server">
        <input type="text" id="billmail" runat="server" />
        <select id="EducationHidden" runat="server"></select>
        <select id="MajorHidden" runat="server"></select>
        <select id="JobTitleHidden" runat="server"></select>
        <input type="file" id="Photo" runat="server" />
        <script type="text/javascript">
            var MJSON = <%= MJSON %>;
            var JsonHotel = <%= JsonHotel %>;
        </script>
    </form>
    <form id="regForm" method="post" onsubmit="return _reg.register()">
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
        <input type="hidden" name="TrainingClassID" />
        <input type="hidden" name="StudentID" />
        <input type="hidden" name="QRCodeSaveDir" value="<%= Server.MapPath("~/SelraTra/Meeting/QCodeImg/") %>" />
        <input type="hidden" name="agencyId" value="0" />
        <input type="hidden" name="studentType" value="0" />
        <input type="hidden" name="fileAttach" />
        <input type="hidden" name="fileName" />
        <h3>报名人员</h3>
        <table><tbody id="students">
<% if (Convert.ToString(Session["MemberType"]) == "1") { %>
            <tr><td>姓名 <input name="MemberName0" /></td><td>性别 <select name="Sex0"><option>男</option><option>女</option></select></td>
                <td>身份证号 <input name="RegisterID0" /></td><td>手机 <input name="Mobile0" /></td><td>邮箱 <input name="Email0" /></td></tr>
<% } else { %>
            <tr><td>手机 <input name="Mobile" /></td><td>地址 <input name="Address" /></td><td>邮箱 <input name="Email" /></td></tr>
<% } %>
        </tbody></table>
        <% if (Convert.ToString(Session["MemberType"]) == "1") { %><input type="button" value="增加人员" onclick="_reg.add()" /><% } %>
        <p>缴费方式：<label><input type="radio" name="PayMode" value="1" checked="checked" />银行汇款</label></p>
        <p>购买教材：<label><input type="radio" name="rdBuyBook" value="1" />是</label> <label><input type="radio" name="rdBuyBook" value="2" checked="checked" />否</label>
           <span id="bookWay"></span></p>
        <p>收据领取：<span id="receiptWay"></span></p>
        <p>住宿：<label><input type="radio" name="IsHotel" value="0" checked="checked" />不住宿</label> <label><input type="radio" name="IsHotel" value="1" />住宿</label>
           意向酒店 <select name="MeetPlaceID"><option value="0">不选</option></select>
           双人间 <input name="StandRoomSum" value="0" /> 单人间 <input name="SingRoomSum" value="0" /></p>
        <p>用餐：<label><input type="radio" name="IsMeal" value="0" checked="checked" />否</label> <label><input type="radio" name="IsMeal" value="1" />是</label>
           参观：<label><input type="radio" name="IsVisit" value="0" checked="checked" />否</label> <label><input type="radio" name="IsVisit" value="1" />是</label></p>
        <p>特殊要求 <input name="specialRequirements" /></p>
        <p>发票：<label><input type="radio" name="billNeed" value="0" checked="checked" />不需要</label> <label><input type="radio" name="billNeed" value="1" />需要</label>
           抬头 <input name="billHead" /> 地址 <input name="billAddress" /> 联系人 <input name="billLinkMan" /> 电话 <input name="billPhone" />
           发票名称 <input name="InvoiceName" /> 发票内容 <input name="InvoiceContent" /> 开票信息 <input name="InvoiceInfo" /> 税务问题 <input name="TaxQuestion" /></p>
        <p>汇款凭证 <input name="BankValue" /></p>
        <p>联系人 <input name="contactName" /> 联系手机 <input name="contactMobile" /></p>
        <input type="submit" value="提交报名" />
    </form>
    <form id="fileForm" method="post" enctype="multipart/form-data" action="AjaxWeb.aspx">
        <input type="hidden" name="method" value="postFile" />
        <input type="hidden" name="fileName1" />
        附件（doc、docx） <input type="file" name="fileMeetingInfo" />
        <input type="button" value="上传" onclick="_reg.upload()" /> <span id="fileMsg"></span>
    </form>
    <script type="text/javascript" src="<%= ResolveUrl("~/ajaxpro/SelraTra.Meeting.AjaxWeb,SelraTra.ashx") %>"></script>
    <script type="text/javascript">
        var _reg = {
            form: document.getElementById('regForm'),
            // a field of the form by name: the checked one of a radio group
            v: function (name) {
                var e = _reg.form.elements[name];
                if (e == null) return '';
                if (e.length && !e.tagName) { for (var i = 0; i < e.length; i++) if (e[i].checked) return e[i].value; return ''; }
                return e.value;
            },
            add: function () {
                var body = document.getElementById('students'), row = body.rows[0].cloneNode(true), n = body.rows.length, els = row.querySelectorAll('input,select');
                for (var i = 0; i < els.length; i++) { els[i].name = els[i].name.replace(/\d+$/, n); if (els[i].tagName == 'SELECT') els[i].selectedIndex = 0; else els[i].value = ''; }
                body.appendChild(row);
            },
            // the attachment, sent to AjaxWeb.aspx; its saved name goes with the registration
            upload: function () {
                var f = document.getElementById('fileForm'), file = f.fileMeetingInfo.files[0];
                if (!file) return;
                f.fileName1.value = file.name.substring(file.name.lastIndexOf('.') + 1).toLowerCase();
                var x = new XMLHttpRequest();
                x.open('POST', f.action);
                x.onload = function () {
                    var r = eval('(' + x.responseText + ')');
                    document.getElementById('fileMsg').innerHTML = r.message;
                    if (r.fileMeetingInfo) { _reg.form.fileAttach.value = r.fileMeetingInfo; _reg.form.fileName.value = file.name; }
                };
                x.send(new FormData(f));
            },
            register: function () {
                var f = _reg.form, ids = [], c = document.querySelectorAll('input[name=CID]:checked'), a = [], els = document.getElementById('students').querySelectorAll('input,select');
                for (var i = 0; i < c.length; i++) ids.push(c[i].value);
                if (ids.length == 0) { alert('请选择报名的会议'); return false; }
                f.TrainingClassID.value = ids.join(',');
                for (var i = 0; i < els.length; i++) a.push(els[i].name + '\t' + els[i].value);
                f.StudentID.value = a.join('㊣');
                var v = _reg.v;
                SelraTra.Meeting.AjaxWeb.TrainingClassRegister(v('TrainingClassID'), v('PayMode'), v('StudentID'), v('rdBuyBook'), v('rdReceiveBookWay'), v('rdReceiveReceiptWay'),
                    v('IsHotel'), v('IsMeal'), v('IsVisit'), v('InDate'), v('OutDate'), v('QRCodeSaveDir'), v('specialRequirements'), v('agencyId'), v('studentType'),
                    v('billNeed'), v('billHead'), v('billAddress'), v('billLinkMan'), v('billPhone'), v('fileAttach'), v('fileName'), v('LunchFee'), v('HotelMealsFee'),
                    v('BankValue'), v('InvoiceName'), v('InvoiceContent'), v('InvoiceInfo'), v('MeetPlaceID'), v('StandRoomSum'), v('SingRoomSum'), v('TaxQuestion'),
                    v('contactName'), v('contactMobile'), function (r) {
                        if (r.error) { alert(r.error.Message); return; }
                        var m = /value:(-?\d+),text:"([^"]*)"/.exec(r.value);
                        alert(unescape(m[2]));
                        if (m[1] == '0') location.href = 'Default.aspx';
                    });
                return false;
            }
        };
        (function () {
            var f = _reg.form, me = MJSON[0] || {};
            for (var i = 0; i < JsonHotel.length; i++) f.MeetPlaceID.options.add(new Option(JsonHotel[i].HotelName, JsonHotel[i].ID));
            if (f.Mobile) { f.Mobile.value = me.Mobile || ''; f.Address.value = me.Address || ''; f.Email.value = me.Email || ''; }
            // the ways of receiving books and receipts
            SelraTra.Meeting.AjaxWeb.GetReceiveBookWayRadioList(function (r) { document.getElementById('bookWay').innerHTML = unescape(r.value); });
            SelraTra.Meeting.AjaxWeb.GetReceiveReceiptWayRadioList(function (r) { document.getElementById('receiptWay').innerHTML = unescape(r.value); });
        })();
    </script>
</body>
</html>

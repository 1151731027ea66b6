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
    <%-- the date boxes of the change window (stay dates, 发证日期) call WdatePicker --%>
    <script type="text/javascript" src="../StarRating/SRHonor.js"></script>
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
            // a registration made on MeetingInfo.aspx: changed in the window, the form AjaxWeb.getMemberRegister writes
            NewEdit: function (id) {
                SelraTra.Meeting.AjaxWeb.getMemberRegister(id, function (r) {
                    var m = r.error ? [0, r.error.Message] : /summary:"([^"]*)"/.exec(r.value);
                    if (m) alert(m[1]); else { _member.tpl = null; _window.show(unescape(r.value)); }
                });
            },
            // 增加 of a company's change form: a further person block, built as the form's first one with its fields empty
            // and the person's ID 0 (a new person); its element ids take a new number in place of the person's ID
            memberadd: function () {
                var list = document.getElementById('MemberList'), tpl = list.querySelector('fieldset.member') || _member.tpl;
                if (tpl == null) return;
                var box = document.createElement('div'), key = String(new Date().getTime());
                box.innerHTML = tpl.outerHTML.replace(new RegExp('([A-Za-z(])' + tpl.id.substring('member'.length) + '(?!\\d)', 'g'), '$1' + key);
                var p = box.firstChild, els = p.querySelectorAll('input,select,textarea');
                for (var i = 0; i < els.length; i++) {
                    var e = els[i];
                    if (e.name == 'hidID') e.value = '0';
                    else if (e.type == 'radio' || e.type == 'checkbox') e.checked = false;
                    else if (e.tagName == 'SELECT') e.selectedIndex = 0;
                    else e.value = '';
                }
                list.appendChild(p);
                for (var i = 0; i < els.length; i++) if (els[i].onchange) els[i].onchange();
            },
            // the rows of the change form: 是否购买教材 shows 领取教材方式 for 是 (1), 是否需要发票 the invoice fields for 需要 (1)
            ShowReceiveWay: function (radio) { document.getElementById('liReceiveBookWay').style.display = radio.value == '1' ? '' : 'none'; },
            ShowBillNeed: function (need) { document.getElementById('spnBillNeed').style.display = need == 1 ? '' : 'none'; },
            // 住宿意向 or the stay dates changed: the span InOutDate shows for 单住 (1) only, as the form is written
            ShowHotel: function () {
                var h = document.querySelector('#trwindow input[name=IsHotel]:checked');
                document.getElementById('InOutDate').style.display = h != null && h.id == 'IsHotel_1' ? '' : 'none';
            },
            // 是否用餐 / 是否参观: the window has no further fields for them; the checked choice is what 提交修改 sends
            ShowMeal: function (radio) { radio.checked = true; },
            // its 提交修改: the window's fields to AjaxWeb.TrainingClassRegisterEdit; v is the checked radio of a name, else the field of that id
            registersavedo: function (id) {
                var w = document.getElementById('trwindow'), v = function (n) {
                    var e = w.querySelector('input[name=' + n + ']:checked') || w.querySelector('#' + n);
                    return e == null ? '' : e.value;
                };
                // the people as a save string (name and value by a tab, fields by ㊣); a company's people numbered from 0;
                // of the radios only the checked one, 学员性质 (MemberProperty{person's ID}) as MemberProperty
                var a = [], people = w.querySelectorAll('#myform fieldset'), pay = w.querySelector('input[name=PayMode]:checked');
                for (var k = 0; k < people.length; k++) {
                    var els = people[k].querySelectorAll('[name]'), n = w.querySelector('[name=hidID]') ? k : '';
                    for (var i = 0; i < els.length; i++) if (els[i].type != 'radio' || els[i].checked) a.push(els[i].name.replace('hidID', 'ID').replace(/^MemberProperty\d+$/, 'MemberProperty') + n + '\t' + els[i].value);
                }
                SelraTra.Meeting.AjaxWeb.TrainingClassRegisterEdit(id, pay ? pay.id.split('_')[1] : 0, a.join('㊣'), v('rdBuyBook'), v('rdReceiveBookWay'), v('rdReceiveReceiptWay'), v('IsHotel'), v('IsMeal'), v('IsVisit'),
                    v('InDate'), v('OutDate'), v('txtSpecialRequirements'), 0, v('BillNeed') || 0, v('txtBillHead'), v('txtBillAddress'), v('txtBillLinkMan'), v('txtBillPhone'), v('fileMeetingInfo'), '',
                    v('LunchFee'), v('HotelMealsFee'), v('BankFile'), v('InvoiceName'), v('InvoiceContent'), v('InvoiceInfo'), v('MeetPlaceID'), v('StandRoomSum'), v('SingRoomSum'), v('TaxQuestion'),
                    v('ContactName'), v('ContactMobile'), function (r) {
                        alert(r.error ? r.error.Message : unescape(/text:"([^"]*)"/.exec(r.value)[1]));
                        if (!r.error && /value:0/.test(r.value)) location.reload();
                    });
            },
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
        // the change form's selects of 专业 and 职务: their 请说明 field (span) shows when 其他 (0) or nothing (less) is chosen
        var _reg = {
            chg: function (select, span) { document.querySelector(span).style.display = document.querySelector(select).value <= 0 ? '' : 'none'; }
        };
        // 删除 of a person in a company's change form: the person's block goes (kept as the pattern of 增加 should it be the last);
        // 提交修改 then saves the registration with the people left
        var _member = {
            tpl: null,
            del: function (id) {
                var p = document.getElementById('member' + id);
                if (p == null || !confirm('删除这名报名人员？')) return;
                if (_member.tpl == null) _member.tpl = p.cloneNode(true);
                p.parentNode.removeChild(p);
            }
        };
        // the change form in the window (AjaxWeb.getMemberRegister): a person's 身份证 (RegisterID{id}) left: the member registered
        // with that number (AjaxWeb.GetMember; ({ID:"0",...}) for none) fills in the person's fields of the same names
        function ID_Chk(id) {
            var card = document.getElementById('RegisterID' + id);
            if (card == null || card.value == '') return;
            SelraTra.Meeting.AjaxWeb.GetMember(card.value, function (r) {
                var m = r.error ? null : eval(r.value), els = document.getElementById('member' + id).querySelectorAll('[name]');
                if (m == null || m.ID == '0') return;
                for (var i = 0; i < els.length; i++) if (els[i].name != 'hidID' && els[i].name != 'RegisterID' && m[els[i].name]) els[i].value = m[els[i].name];
            });
        }
        // 学员性质 n of a person: the fields of that kind (in label lblMemberProperty{person}_{n}) are filled in, the other kinds' not
        function SetMemberProperty(n, radio) {
            var person = radio.name.substring('MemberProperty'.length);
            for (var k = 1; k <= 3; k++) {
                var els = document.getElementById('lblMemberProperty' + person + '_' + k).querySelectorAll('input,select');
                for (var i = 0; i < els.length; i++) els[i].disabled = k != n;
            }
        }
        // 删除 of an uploaded file: fileDel(3, link) the bank file (BankFile), fileDel(link) the attachment (fileMeetingInfo);
        // 提交修改 then saves the registration without it
        function fileDel(n, link) {
            var bank = n == 3;
            if (!bank) link = n;
            document.getElementById(bank ? 'BankFile' : 'fileMeetingInfo').value = '';
            document.getElementById(bank ? 'linkBankFile' : 'linkfileMeetingInfo').innerHTML = '';
            link.style.display = 'none';
            return false;
        }
    </script>
</body>
</html>

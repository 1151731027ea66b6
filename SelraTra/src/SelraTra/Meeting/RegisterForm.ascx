<%@ Control Language="C#" %>
<%-- The registration form of the meeting pages (MeetingInfoV2*, ZzsMeetingInfo): placed inside the page's form
     regForm, after the page's script that writes MRegister, TJSON, NJSON, BillJSON and TrainJson. --%>
<input type="hidden" name="INCID" />
<input type="hidden" name="MID" value="0" />
<input type="hidden" name="StudentID" />
<input type="hidden" name="BillList" />
<input type="hidden" name="HotelID" value="0" />
<input type="hidden" name="DateList" />
<input type="hidden" name="Days" value="0" />
<input type="hidden" name="QRCodeSaveDir" value="<%= Server.MapPath("~/SelraTra/Meeting/QCodeImg/") %>" />
<div id="classInfo"></div>
<h3>报名人员</h3>
<table>
    <tr><th>姓名</th><th>性别</th><th>身份证号</th><th>手机</th><th>住宿</th><th>用餐</th></tr>
    <tbody id="students">
        <tr><td><input type="hidden" name="ID1" value="0" /><input name="MemberName1" /></td>
            <td><select name="Sex1"><option>男</option><option>女</option></select></td>
            <td><input name="CardID1" /></td><td><input name="Mobile1" /></td>
            <td><select name="Is_Hotel1"><option value="0">否</option><option value="1">是</option></select></td>
            <td><select name="IsWMeal1"><option value="0">否</option><option value="1">是</option></select><input type="hidden" name="IsMeal1" value="0" /><input type="hidden" name="DateList1" /></td></tr>
    </tbody>
</table>
<input type="button" value="增加人员" onclick="_reg.add('students')" />
<p>住宿：<label><input type="radio" name="IsHotel" value="0" checked="checked" />不住宿</label> <label><input type="radio" name="IsHotel" value="1" />住宿</label>
   标间人数 <input name="StandNum" value="0" /> 单间人数 <input name="SingNum" value="0" /></p>
<p>用餐：<label><input type="radio" name="IsMeal" value="0" checked="checked" />否</label> <label><input type="radio" name="IsMeal" value="1" />是</label>
   参观：<label><input type="radio" name="IsVisit" value="0" checked="checked" />否</label> <label><input type="radio" name="IsVisit" value="1" />是</label></p>
<p>联系人 <input name="ContactName" /> 联系电话 <input name="ContactPhone" /></p>
<p>发票类型 <input name="BillType" /> 统一社会信用代码 <input name="BillCredit" /> 纳税人识别号 <input name="BillTaxpayer" /> 地址 <input name="BillAddress" />
   邮箱 <input name="BillMail" /> 收件电话 <input name="BillTele" /> 收件人 <input name="BillReciever" /> 寄送方式 <input name="InvoiceSendType" />
   发票抬头 <input name="InvoiceName" /> 发票内容 <input name="InvoiceContent" /></p>
<h3>发票</h3>
<table>
    <tr><th>单位名称</th><th>纳税人识别号</th><th>人数</th><th>金额</th><th>地址</th><th>电话</th><th>开户行</th><th>邮箱</th><th>联系人</th><th>发票类型</th><th>信用代码</th><th></th></tr>
    <tbody id="bills">
        <tr><td><input type="hidden" name="Invoice0" /><input name="BillCompanyName0" /></td><td><input name="BillTaxpayer0" /></td>
            <td><input name="BillPeopleNum0" /></td><td><input name="BillMoney0" /></td><td><input name="BillAddress0" /></td>
            <td><input name="BillPhone0" /></td><td><input name="BillBank0" /></td><td><input name="BillMail0" /></td>
            <td><input name="BillContact0" /></td><td><input name="BillType0" /></td><td><input name="BillCredit0" /></td><td></td></tr>
    </tbody>
</table>
<input type="button" value="增加发票" onclick="_reg.add('bills')" />
<input type="submit" value="提交报名" />
<p id="regLinks"></p>
<script type="text/javascript" src="<%= ResolveUrl("~/ajaxpro/SelraTra.Meeting.AjaxWeb,SelraTra.ashx") %>"></script>
<script type="text/javascript">
    var _reg = {
        form: document.getElementById('regForm'),
        // the fields of a table as the page's save string: name and value by a tab, fields by ㊣
        save: function (id) {
            var a = [], els = document.getElementById(id).querySelectorAll('input,select');
            for (var i = 0; i < els.length; i++) a.push(els[i].name + '\t' + els[i].value);
            return a.join('㊣');
        },
        // a further row of the table, its field names numbered on
        add: function (id) {
            var body = document.getElementById(id), row = body.rows[0].cloneNode(true), n = body.rows.length + (id == 'students' ? 1 : 0);
            var els = row.querySelectorAll('input,select');
            for (var i = 0; i < els.length; i++) {
                els[i].name = els[i].name.replace(/\d+$/, n);
                if (els[i].tagName == 'SELECT') els[i].selectedIndex = 0; else els[i].value = els[i].name == 'ID' + n ? '0' : '';
            }
            if (id == 'bills') row.cells[row.cells.length - 1].innerHTML = '';
            body.appendChild(row);
            return row;
        },
        // the selects of 专业 and 职务 in the meetings' part (AjaxWeb.getTrainingClass): their 请说明 field (span) shows when 其他 (0) or nothing (less) is chosen
        chg: function (select, span) { document.querySelector(span).style.display = document.querySelector(select).value <= 0 ? '' : 'none'; },
        classes: function () {
            var ids = [], c = document.querySelectorAll('input[name=CID]:checked');
            for (var i = 0; i < c.length; i++) ids.push(c[i].value);
            return ids;
        },
        // the fees of the chosen meetings
        showClass: function () {
            SelraTra.Meeting.AjaxWeb.getTrainingClass(_reg.classes().join(','), function (r) { document.getElementById('classInfo').innerHTML = unescape(r.value); });
        },
        hotel: function () {
            var h = document.getElementById('HotelName'), d = document.querySelectorAll('#divHotelDays input');
            for (var i = 0; i < d.length; i++) d[i].disabled = h == null || h.value == '0';
        },
        // shows the page's answer {value:code,text:"escaped message"} (or its text as it is), and hands its code on
        send: function (url, data, done) {
            var x = new XMLHttpRequest();
            x.open(data ? 'POST' : 'GET', url);
            x.onload = function () {
                var r = /"?value"?:(-?\d+)(,text:"([^"]*)")?/.exec(x.responseText);
                alert(r && r[3] != null ? unescape(r[3]) : x.responseText);
                if (done) done(r ? r[1] : '');
            };
            x.send(data);
        },
        // drops an invoice of the registration: the page answers {value:code,Summary:message} (or in JSON), code 100 when it is deleted
        delBill: function (id) {
            var x = new XMLHttpRequest();
            x.open('GET', '?method=DeleteInvoiceByID&billID=' + id);
            x.onload = function () {
                var r = /"?value"?:(-?\d+),"?Summary"?:"?([^"}]*)/.exec(x.responseText), done = r != null && r[1] == '100';
                alert(done ? '删除成功' : '删除失败' + (r && r[2] ? '：' + r[2] : ''));
                if (done) location.reload();
            };
            x.send();
        },
        register: function () {
            var f = _reg.form, ids = _reg.classes();
            if (ids.length > 0) f.INCID.value = ids.join(',') + ',';
            if (f.INCID.value == '') { alert('请选择报名的会议'); return false; }
            // each person's 用餐 (IsWMeal), sent as IsMeal too: MeetingInfoV2_zzs counts the meal fees by it
            var meals = document.querySelectorAll('#students select[name^=IsWMeal]');
            for (var i = 0; i < meals.length; i++) f['IsMeal' + (i + 1)].value = meals[i].value;
            f.StudentID.value = _reg.save('students');
            f.BillList.value = f.BillCompanyName0.value == '' ? '' : _reg.save('bills'); // no invoice unless the first is filled in
            var h = document.getElementById('HotelName'), days = document.querySelectorAll('input[name=HoteDay]:checked'), list = '';
            f.HotelID.value = h ? h.value : '0';
            for (var i = 0; i < days.length; i++) list += days[i].value + ',' + f.StandNum.value + ',' + f.SingNum.value + '#';
            f.DateList.value = list;
            f.Days.value = days.length;
            var cards = [], c = document.querySelectorAll('#students input[name^=CardID]'), send = function () {
                _reg.send('?method=registeredit', new FormData(f), function (c) { if (c == '0') location.href = 'Default.aspx'; });
            };
            for (var i = 0; i < c.length; i++) if (c[i].value != '') cards.push(c[i].value);
            if (f.MID.value != '0' || cards.length == 0) { send(); return false; }
            // a new registration: none of the people may be registered for the meeting already
            SelraTra.Meeting.AjaxWeb.ValidateCardID(f.INCID.value.split(',')[0], cards.join(','), function (r) {
                var rows = r.error ? [] : JSON.parse(r.value), names = [];
                for (var i = 0; i < rows.length; i++) names.push(rows[i].MemberName + '（' + rows[i].CardID + '）');
                if (names.length > 0) alert(names.join('、') + '已报名此会议'); else send();
            });
            return false;
        }
    };
    // 增加 in the meetings' part of a company (AjaxWeb.getTrainingClass): a further person in the people table, which the form sends
    var _trclass = { memberadd: function () { _reg.add('students'); } };
    function HotelNameChange() { _reg.hotel(); }
    // a night ticked or not (HoteDay_i): the meals of that day (HasBreakfast_i, HasLunch_i, HasDinner_i) go with it
    function CheckDate(i) {
        var day = document.getElementById('HoteDay_' + i), meals = ['HasBreakfast_', 'HasLunch_', 'HasDinner_'];
        for (var k = 0; k < meals.length; k++) {
            var m = document.getElementById(meals[k] + i);
            if (m) { m.disabled = !day.checked; if (!day.checked) m.checked = false; }
        }
    }
    (function () {
        var f = _reg.form, c = document.querySelectorAll('input[name=CID]'), h = document.getElementById('HotelName');
        for (var i = 0; i < c.length; i++) c[i].onclick = _reg.showClass;
        if (h) h.onchange = HotelNameChange;
        if (MRegister == '0') return;
        // changing a registration: its meeting, people and invoices, and the links that cancel it or drop an invoice
        f.MID.value = MRegister;
        f.INCID.value = TJSON[0].TrainingClassID + ',';
        for (var i = 0; i < NJSON.length; i++) {
            var row = i == 0 ? document.getElementById('students').rows[0] : _reg.add('students'), p = NJSON[i];
            var cols = { ID: p.ID, MemberName: p.MemberName, Sex: p.Sex, CardID: p.CardID, Mobile: p.Mobile, Is_Hotel: p.IsHotel == '1' ? '1' : '0', IsWMeal: p.IsWMeal == '1' ? '1' : '0' };
            for (var k in cols) row.querySelector('[name=' + k + (i + 1) + ']').value = cols[k] == null ? '' : cols[k];
        }
        // its stay (TrainJson, the page ticks its hotel and nights): 住宿, the rooms of its first night (DateList: 日期,标间,单间 by #), 用餐, 参观 and 联系人
        var stay = TrainJson.length == 0 ? null : TrainJson[0];
        if (stay) {
            var rooms = (stay.DateList || '').split('#')[0].split(',');
            f.IsHotel.value = stay.IsHotel == '1' ? '1' : '0';
            f.IsMeal.value = stay.IsMeal == '1' ? '1' : '0';
            f.IsVisit.value = stay.IsVisit == '1' ? '1' : '0';
            if (rooms.length > 2) { f.StandNum.value = rooms[1]; f.SingNum.value = rooms[2]; }
            f.ContactName.value = stay.ContactName || '';
            f.ContactPhone.value = stay.ContactPhone || '';
        }
        var bills = typeof BillJSON == 'undefined' ? [] : BillJSON;
        for (var i = 0; i < bills.length; i++) {
            var row = i == 0 ? document.getElementById('bills').rows[0] : _reg.add('bills'), b = bills[i];
            var cols = ['BillCompanyName', 'BillTaxpayer', 'BillPeopleNum', 'BillMoney', 'BillAddress', 'BillPhone', 'BillBank', 'BillMail', 'BillContact', 'BillType', 'BillCredit'];
            row.querySelector('[name=Invoice' + i + ']').value = b.ID;
            for (var k = 0; k < cols.length; k++) row.querySelector('[name=' + cols[k] + i + ']').value = b[cols[k]] == null ? '' : b[cols[k]];
            row.cells[row.cells.length - 1].innerHTML = '<a href="javascript:void(0)" onclick="_reg.delBill(' + b.ID + ')">删除</a>';
        }
        var head = ['BillType', 'BillCredit', 'BillTaxpayer', 'BillAddress', 'BillMail', 'BillTele', 'BillReciever', 'InvoiceSendType'];
        for (var k = 0; k < head.length; k++) if (typeof window[head[k]] == 'string') f[head[k]].value = window[head[k]];
        document.getElementById('regLinks').innerHTML = '<a href="javascript:void(0)" onclick="if (confirm(\'撤消报名？\')) _reg.send(\'?method=del&ID=' + MRegister + '\', null, function (c) { if (c == \'0\') location.href = \'Default.aspx\'; })">撤消报名</a>';
    })();
</script>

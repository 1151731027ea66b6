<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.ActivitySingUpInfo" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>活动报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <asp:Label ID="lblMsg" runat="server" Visible="false" />
    <form id="signup" method="post" action="ActivitySingUpInfo.aspx?method=registeredit" onsubmit="return signUp(this);">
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
        <input type="hidden" id="InDate" runat="server" />
        <input type="hidden" id="OutDate" runat="server" />
        <input type="hidden" id="LunchFee" runat="server" />
        <input type="hidden" id="HotelMealsFee" runat="server" />
        <input type="hidden" name="INCID" />
        <input type="hidden" name="MID" value="<%= MRegister %>" />
        <input type="hidden" name="StudentID" />
        <input type="hidden" name="BillList" />
        <input type="hidden" name="DateList" />
        <input type="hidden" name="QRCodeSaveDir" value="<%= HttpUtility.HtmlAttributeEncode(Server.MapPath("QCodeImg") + System.IO.Path.DirectorySeparatorChar) %>" />
        <select id="EducationHidden" runat="server"></select>
        <select id="MajorHidden" runat="server"></select>
        <select id="JobTitleHidden" runat="server"></select>
        <input type="file" id="Photo" runat="server" />
        <p>联系人 <input type="text" name="ContactName" /> 联系电话 <input type="text" name="ContactPhone" /></p>
        <p>住宿 <select name="IsHotel"><option value="0">不住宿</option><option value="1">住宿</option></select> 酒店编号 <input type="text" name="HotelID" />
           入住日期 <input type="text" id="hotelDate" /> 标间人数 <input type="text" id="standNum" value="0" /> 单间数 <input type="text" id="singNum" value="0" /> 天数 <input type="text" name="Days" /></p>
        <p><input type="submit" value="提交报名" /></p>
    </form>
    <table id="people"><tr><th>姓名</th><th>手机</th><th>身份证</th><th>单位</th></tr>
        <tr><td><input type="hidden" name="ID1" value="0" /><input type="text" name="MemberName1" /></td><td><input type="text" name="Mobile1" /></td><td><input type="text" name="CardID1" /></td><td><input type="text" name="WorkCompany1" /></td></tr>
    </table>
    <input type="button" value="添加人员" onclick="addPerson();" />
    <table id="bills"><tr><th>发票抬头</th><th>税号</th><th>人数</th><th>金额</th><th>地址</th><th>电话</th><th>开户行</th><th>邮箱</th><th></th></tr></table>
    <input type="button" value="添加发票" onclick="addBill();" />
    <div id="result"></div>
    <script type="text/javascript">
        var MJSON = <%= MJSON %>, TJSON = <%= TJSON %>, NJSON = <%= NJSON %>, BillJSON = <%= BillJSON %>, TrainJson = <%= TrainJson %>;
        var IsShowHotel = '<%= IsShowHotel %>', IsShowMeals = '<%= IsShowMeals %>', IsShowInvoice = '<%= IsShowInvoice %>', IsStatus = '<%= IsStatus %>';
        var billCols = ['BillCompanyName', 'BillTaxpayer', 'BillPeopleNum', 'BillMoney', 'BillAddress', 'BillPhone', 'BillBank', 'BillMail'];
        function addPerson(p, first) {
            var t = document.getElementById('people'), tr = first ? t.rows[1] : t.tBodies[0].appendChild(t.rows[1].cloneNode(true));
            tr.querySelectorAll('input').forEach(function (e) { var f = e.name.replace(/\d+$/, ''); e.name = f + tr.rowIndex; e.value = p ? p[f] || '' : f == 'ID' ? '0' : ''; });
        }
        function addBill(b) {
            var t = document.getElementById('bills'), i = t.rows.length - 1, tr = t.insertRow(-1), h = '<td><input type="hidden" name="Invoice' + i + '" value="' + (b ? b.ID : '') + '" />';
            billCols.forEach(function (c, k) { h += (k ? '<td>' : '') + '<input type="text" name="' + c + i + '" value="' + (b ? b[c] : '') + '" /></td>'; });
            if (b) h += '<td><a href="javascript:void(0);" onclick="delBill(' + b.ID + ', this);">删除</a></td>';
            tr.innerHTML = h;
        }
        function pack(id) {
            var a = [];
            document.querySelectorAll('#' + id + ' input').forEach(function (e) { a.push(e.name + '\t' + e.value); });
            return a.join('\u32A3');
        }
        function show(t) { var r = eval('(' + t + ')'); document.getElementById('result').innerHTML = unescape(r.text || r.Summary || ''); alert(unescape(r.text || r.Summary || '')); return r; }
        function signUp(f) {
            var cids = [];
            document.querySelectorAll('input[name=CID]:checked').forEach(function (e) { cids.push(e.value); });
            TJSON.forEach(function (t) { cids.push(t.TrainingClassID); });
            f.INCID.value = cids.join(',') + ',';
            f.StudentID.value = pack('people');
            f.BillList.value = pack('bills');
            f.DateList.value = f.IsHotel.value == '1' ? document.getElementById('hotelDate').value + ',' + document.getElementById('standNum').value + ',' + document.getElementById('singNum').value + '#' : '';
            fetch(f.action, { method: 'POST', body: new URLSearchParams(new FormData(f)), credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(show);
            return false;
        }
        function delBill(id, a) {
            fetch('ActivitySingUpInfo.aspx?method=DeleteInvoiceByID&billID=' + id, { credentials: 'same-origin' }).then(function (r) { return r.text(); })
                .then(function (t) {
                    // the page answers {value:code,Summary:message} (or in JSON), code 100 when the invoice is deleted
                    var r = /"?value"?:(-?\d+),"?Summary"?:"?([^"}]*)/.exec(t), done = r != null && r[1] == '100';
                    alert(done ? '删除成功' : '删除失败' + (r && r[2] ? '：' + r[2] : ''));
                    if (done) { var tr = a.parentNode.parentNode; tr.parentNode.removeChild(tr); }
                });
        }
        NJSON.forEach(function (p, i) { addPerson(p, i == 0); });
        BillJSON.forEach(function (b) { addBill(b); });
    </script>
</body>
</html>

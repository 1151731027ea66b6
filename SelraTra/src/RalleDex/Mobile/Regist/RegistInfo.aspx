<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Regist.RegistInfo" %>
<!DOCTYPE html>
<html>
<head><title>填写报名信息</title></head>
<body>
    <form id="form1" runat="server">
        <h2 id="txttitle" runat="server"></h2>
        <input type="hidden" id="UpType" runat="server" />
        <input type="text" id="txtComPanyName" runat="server" />
        <input type="text" id="txtTrainingBeginDate" runat="server" />
        <input type="text" id="txtTrainingEndDate" runat="server" />
        <input type="text" id="Mobile" runat="server" onchange="_page.Find(this)" />
        <input type="text" id="MemberName" runat="server" />
        <input type="radio" id="Radio10" name="RadName0" value="1" runat="server" /><label for="Radio10">男</label>
        <input type="radio" id="Radio20" name="RadName0" value="0" runat="server" /><label for="Radio20">女</label>
        <select id="JobTitle" runat="server"><option value="1">总经理</option><option value="2">副总经理</option><option value="3">部门经理</option><option value="11">基层人员</option></select>
        <select id="IsHotel" runat="server"><option value="1">标准单人间</option><option value="2">标准双人间（合住）</option><option value="0">不住</option></select>
        <div id="UpFormList" runat="server"></div>
        <input type="button" value="下一步" onclick="_page.Next()" />
    </form>
    <script type="text/javascript">
        var _page = {
            Delete: function (b) { var f = b.parentNode.parentNode; f.parentNode.removeChild(f); },
            // fills a person's name from the member the mobile number belongs to
            Find: function (m) {
                var x = new XMLHttpRequest();
                x.open('GET', 'RegistInfo.aspx?Action=find&Mobile=' + encodeURIComponent(m.value));
                x.onload = function () {
                    if (x.responseText == '') return;
                    var names = document.getElementsByName('MemberName'), mobiles = document.getElementsByName('Mobile');
                    for (var i = 0; i < mobiles.length; i++) if (mobiles[i] == m) names[i].value = JSON.parse(x.responseText).MemberName;
                };
                x.send();
            },
            // checks the mobile numbers, then goes on to confirm the registration
            Next: function () {
                var mobiles = document.getElementsByName('Mobile'), names = document.getElementsByName('MemberName');
                var jobs = document.getElementsByName('JobTitle'), hotels = document.getElementsByName('IsHotel');
                var data = [], people = [];
                for (var i = 0; i < mobiles.length; i++) {
                    var sex = i == 0 ? document.querySelector('input[name=RadName0]:checked') : mobiles[i].parentNode.parentNode.querySelector('input[name^=RadName]:checked');
                    var male = sex != null && sex.value == '1';
                    data.push(mobiles[i].value + ',' + names[i].value + ',' + hotels[i].value);
                    people.push(names[i].value + ',' + (male ? '男' : '女') + ',' + mobiles[i].value + ',' + jobs[i].value + ',' + hotels[i].value);
                }
                var x = new XMLHttpRequest();
                x.open('GET', 'RegistInfo.aspx?Action=check&data=' + encodeURIComponent(data.join('§')));
                x.onload = function () {
                    if (x.responseText != '') { alert(x.responseText); return; }
                    var company = escape(document.getElementById('txtComPanyName').value);
                    location.href = 'RegistSure.aspx?ID=<%= ResourceId %>&UpType=' + document.getElementById('UpType').value + '&ComPanyName=' + company + '&txtComPanyName=' + company
                        + '&TrainingBeginDate=' + document.getElementById('txtTrainingBeginDate').value + '&TrainingEndDate=' + document.getElementById('txtTrainingEndDate').value
                        + '&SaveString=' + encodeURIComponent(escape(people.join('§')));
                };
                x.send();
            }
        };
    </script>
</body>
</html>

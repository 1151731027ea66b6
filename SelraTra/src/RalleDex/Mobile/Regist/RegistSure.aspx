<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Regist.RegistSure" %>
<!DOCTYPE html>
<html>
<head><title>确认报名</title></head>
<body>
    <form id="form1" runat="server">
        <h2 id="txttitle" runat="server"></h2>
        <input type="hidden" id="UpType" runat="server" />
        <p><%= ComPanyName %></p>
        <script type="text/javascript">
            var JsonPrice = <%= JsonPrice %>;
            var IsHotelFeeUnion = <%= IsHotelFeeUnion %>;
            var DateSum = <%= DateSum %>;
        </script>
        <p>用餐：<label><input type="radio" name="IsMeal" value="1" checked="checked" />用餐</label> <label><input type="radio" name="IsMeal" value="0" />不用餐</label></p>
        <p>应缴：<span id="total"></span></p>
        <input type="button" value="确认报名" onclick="_sure.Send()" />
    </form>
    <script type="text/javascript">
        var _sure = {
            // the people the form page passed on (SaveString: name,sex,mobile,job,hotel by §) and what they cost
            list: function () {
                var s = /[?&]SaveString=([^&]*)/.exec(location.search), people = s ? unescape(decodeURIComponent(s[1])).split('§') : [];
                var meal = document.querySelector('input[name=IsMeal]:checked').value, stay = 0;
                for (var i = 0; i < people.length; i++) if (people[i].split(',')[4] != '0') stay++;
                var p = JsonPrice, hotel = stay * p.HotelPrice, lunch = meal == '1' ? people.length * p.lunchPrice : 0, meals = meal == '1' ? stay * p.HotelMealsPrice : 0, reg = people.length * p.RegistPrice;
                var total = reg + ((IsHotelFeeUnion == 1 ? 0 : hotel) + lunch + meals) * DateSum;
                document.getElementById('total').innerHTML = total;
                return [people.length, meal, stay > 0 ? 1 : 0, total, hotel, lunch, reg, meals].join(',');
            },
            // sends the registration; the answer is the WeChat id, its name and the result, by §
            Send: function () {
                var x = new XMLHttpRequest();
                x.open('GET', 'RegistSure.aspx' + location.search + '&Action=Send&Savelist=' + encodeURIComponent(_sure.list()));
                x.onload = function () {
                    var r = JSON.parse(unescape(x.responseText).split('§').pop());
                    alert(r.Summary || (r.Code > 0 ? '报名成功' : '报名失败'));
                    if (r.Code > 0) location.href = 'RegistShow.aspx?ID=<%= ResourceId %>';
                };
                x.send();
            }
        };
        _sure.list();
    </script>
</body>
</html>

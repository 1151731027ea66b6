<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.MemberInfoQuaderio" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员信息查询</title></head>
<body>
    <form id="infoForm" method="get" action="MemberInfoQuaderio.aspx">
        <input type="hidden" name="Action" value="getinfo" />
        <label>会员编号 <input type="text" name="ID" /></label>
        <button type="submit">查询</button>
    </form>
    <div id="msg"></div>
    <table id="info"></table>
    <script type="text/javascript">
        // getinfo 回答 ({"列":"escape 后的值",...})：eval 后逐项 unescape 显示；({'ID':0}) 即没有这个会员
        document.getElementById('infoForm').onsubmit = function () {
            var f = this;
            fetch(f.action + '?' + new URLSearchParams(new FormData(f))).then(function (r) { return r.text(); }).then(function (t) {
                var r = t.charAt(0) == '(' ? eval(t) : { ID: 0 }, info = document.getElementById('info');
                info.innerHTML = '';
                document.getElementById('msg').textContent = r.ID === 0 ? '没有查到该会员' : '';
                if (r.ID !== 0) for (var k in r) if (r[k] !== '') { var tr = info.insertRow(); tr.insertCell().textContent = k; tr.insertCell().textContent = unescape(r[k]); }
            });
            return false;
        };
    </script>
</body>
</html>

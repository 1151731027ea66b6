<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Welfare.MyWelfare" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>会员福利</title>
<script type="text/javascript">
    function get(url, done) { var x = new XMLHttpRequest(); x.open("GET", url); x.onload = function () { done(x.responseText); }; x.send(); }
    function esc(s) { return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;"); }
    // 列出未领取与已领取的福利
    function load() {
        get("AjaxWelfare.aspx?method=GetWelfareList", function (t) {
            var d = JSON.parse(t), h = "";
            for (var i = 0; i < d.NotGetList.length; i++) {
                var w = d.NotGetList[i];
                h += "<li>" + esc(w.WelfareTitle) + " " + esc(w.Introduction) + (w.IsOutDate == "1" ? "（已过期）" : " <a href='#' onclick='take(\"" + w.WelfareID + "\");return false;'>领取</a>") + "</li>";
            }
            document.getElementById("notGet").innerHTML = h; h = "";
            for (var j = 0; j < d.GetList.length; j++) {
                var g = d.GetList[j];
                h += "<li>" + esc(g.WelfareTitle) + " " + esc(g.GetTime) + " " + (g.WelfareType == "0" ? esc(g.CodeString) : "<a href='" + esc(g.FileUrl) + "'>查看</a>") + "</li>";
            }
            document.getElementById("got").innerHTML = h;
        });
    }
    function take(id) { get("AjaxWelfare.aspx?method=GetWelfareById&welfareId=" + id, function (t) { alert(t); load(); }); }
</script>
</head>
<body onload="load()">
<form id="form1" runat="server">
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h3>可领取的福利</h3>
    <ul id="notGet"></ul>
    <h3>我领取的福利</h3>
    <ul id="got"></ul>
</form>
</body>
</html>

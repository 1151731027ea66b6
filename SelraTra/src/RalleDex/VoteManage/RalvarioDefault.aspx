<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.VoteManage.RalvarioDefault" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网上投票</title></head>
<body>
    <img id="firstImg" alt="" /><img id="secondImg" alt="" /><img id="thirdImg" alt="" />
    <h1 id="title"></h1>
    <div id="content"></div>
    <table id="items"></table>
    <div id="endContent"></div>
    <script>
        var q = location.search.replace(/^\?/, "&"), url = "RalvarioDefault.aspx?Action=";
        function get(action, done) { var x = new XMLHttpRequest(); x.open("GET", url + action + q, true); x.onload = function () { done(x.responseText); }; x.send(); }
        function loadItems() { get("LoadItem", function (t) { document.getElementById("items").innerHTML = t; }); }
        function SuppClick(el, id) {
            var type = el.className == "bSupp" ? 0 : 1;
            get("Supp&ItemID=" + id + "&Type=" + type, function (t) {
                var r = eval(t);
                if (r.code1 == -2) alert("已达到最多可支持的项数");
                loadItems();
            });
        }
        function VisitClick(id) { get("Visit&ItemID=" + id + "&Type=3", function () { }); }
        // 主题头部：背景与图片，以及投票人标识（按 IP 限制时为 IP），之后的支持带上它
        get("LoadVote", function (t) {
            var r = eval(t);
            document.body.style.backgroundImage = r.bodyFileImg ? "url(/" + r.bodyFileImg + ")" : "";
            document.getElementById("firstImg").src = r.FirstFileImg; document.getElementById("secondImg").src = r.SecondFileImg; document.getElementById("thirdImg").src = r.ThirdFileImg;
            q += "&FigerID=" + encodeURIComponent(r.FigerStr);
            loadItems();
        });
        get("LoadContent", function (t) { var p = t.split("§"); document.getElementById("content").innerHTML = p[0]; document.getElementById("endContent").innerHTML = p[1]; document.getElementById("title").innerHTML = p[2]; });
    </script>
</body>
</html>

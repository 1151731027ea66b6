<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.VoteManage.RalvarioDefaultPhone" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网上投票</title></head>
<body>
    <h1 id="title"></h1>
    <div id="content"></div>
    <div id="items"></div>
    <div id="endContent"></div>
    <script>
        var q = location.search.replace(/^\?/, "&"), url = "RalvarioDefaultPhone.aspx?Action=";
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
        get("LoadContent", function (t) { var p = t.split("§"); document.getElementById("content").innerHTML = p[0]; document.getElementById("endContent").innerHTML = p[1]; document.getElementById("title").innerHTML = p[2]; });
        loadItems();
    </script>
</body>
</html>

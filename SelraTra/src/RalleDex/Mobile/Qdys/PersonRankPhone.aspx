<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Qdys.PersonRankPhone" %>
<!DOCTYPE html>
<html>
<head><title>摇一摇排行</title></head>
<body>
    <table id="rank"></table>
    <script type="text/javascript">
        var xhr = new XMLHttpRequest();
        xhr.open("GET", "mobile_shake.aspx?Action=getCereData", false);
        xhr.send();
        var rows = JSON.parse(xhr.responseText), html = "";
        for (var i = 0; i < rows.length; i++) html += "<tr><td>" + (i + 1) + "</td><td>" + rows[i].MemberName + "</td><td>" + rows[i].Mobile + "</td><td>" + rows[i].RankSum + "</td></tr>";
        document.getElementById("rank").innerHTML = html;
    </script>
</body>
</html>

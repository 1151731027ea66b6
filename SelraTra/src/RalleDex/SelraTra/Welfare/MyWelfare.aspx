<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Welfare.MyWelfare" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员福利</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <div id="notGet"></div>
        <div id="got"></div>
        <script type="text/javascript">
            var xhr = new XMLHttpRequest();
            xhr.open("GET", "AjaxWelfare.aspx?method=GetWelfareList", true);
            xhr.onload = function () {
                var list = JSON.parse(xhr.responseText), h = "";
                for (var i = 0; i < list.NotGetList.length; i++)
                    h += "<p><a href='AjaxWelfare.aspx?method=GetWelfareById&welfareId=" + list.NotGetList[i].WelfareID + "'>" + list.NotGetList[i].WelfareTitle + "</a></p>";
                document.getElementById("notGet").innerHTML = h; h = "";
                for (var j = 0; j < list.GetList.length; j++)
                    h += "<p>" + list.GetList[j].WelfareTitle + " " + list.GetList[j].CodeString + " " + list.GetList[j].GetTime + "</p>";
                document.getElementById("got").innerHTML = h;
            };
            xhr.send();
        </script>
    </form>
</body>
</html>

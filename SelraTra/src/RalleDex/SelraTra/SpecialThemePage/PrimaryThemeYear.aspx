<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/SpecialThemePage/SpecialTheme.Master" Inherits="RalleDex.SelraTra.SpecialThemePage.PrimaryThemeYear" %>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="themeYear"></div>
    <script type="text/javascript">
        var x = new XMLHttpRequest();
        x.open("GET", "AjaxThemePage.aspx?method=GetThemeYearInfo", true);
        x.onload = function () {
            var html = "", list = JSON.parse(x.responseText);
            for (var i = 0; i < list.length; i++) {
                html += "<h3>" + list[i].KindName + "</h3><ul>";
                for (var j = 0; j < list[i].NewsList.length; j++)
                    html += "<li>" + list[i].NewsList[j].Title + "</li>";
                html += "</ul>";
            }
            document.getElementById("themeYear").innerHTML = html;
        };
        x.send();
    </script>
</asp:Content>

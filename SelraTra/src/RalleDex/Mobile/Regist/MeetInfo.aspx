<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Regist.MeetInfo" %>
<!DOCTYPE html>
<html>
<head><title>会议报名</title></head>
<body>
    <form id="form1" runat="server">
        <h2 id="txttitle" runat="server"></h2>
        <div id="txtTrainingClassName" runat="server"></div>
        <div id="txtStudyDate" runat="server"></div>
        <div id="txtTrainingBeginDate" runat="server"></div>
        <div id="txtStudyPlace" runat="server"></div>
        <div id="txtcontent" runat="server"></div>
        <div id="mdiv1" runat="server" visible="false"><a href="RegistInfo.aspx?ID=<%= ResourceId %>">我要报名</a></div>
        <div id="mdiv2" runat="server" visible="false"></div>
        <p><%= RegisterWX %></p>
        <div id="registered"></div>
    </form>
    <script type="text/javascript">
        var load = new XMLHttpRequest();
        load.open('GET', 'MeetInfo.aspx?Action=load&ID=<%= ResourceId %>');
        load.onload = function () {
            if (load.responseText == '1')
                document.getElementById('registered').innerHTML = '您已报名，<a href="RegistShow.aspx?ID=<%= ResourceId %>">查看我的报名</a>';
        };
        load.send();
    </script>
</body>
</html>

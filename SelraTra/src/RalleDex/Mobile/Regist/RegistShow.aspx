<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Regist.RegistShow" %>
<!DOCTYPE html>
<html>
<head><title>我的报名</title></head>
<body>
    <form id="form1" runat="server">
        <h2 id="txttitle" runat="server"></h2>
        <input type="hidden" id="hidMRegisterID" runat="server" />
        <div id="txtTrainingClassName" runat="server"></div>
        <div id="txtStudyDate" runat="server"></div>
        <div id="txtTrainingBeginDate" runat="server"></div>
        <div id="txtStudyPlace" runat="server"></div>
        <div id="txtcontent" runat="server"></div>
        <p>报名单号：<span id="txtRegisterID" runat="server"></span> 状态：<span id="txtStatus" runat="server"></span></p>
        <p>报名费：<span id="RegistPrice" runat="server"></span> 住宿费：<span id="HotelPrice" runat="server"></span> 餐费：<span id="MealPrice" runat="server"></span>
           合计：<span id="TotelPrice" runat="server"></span> 已缴：<span id="ActuralBalance" runat="server"></span></p>
        <div id="clist" runat="server"></div>
        <table id="dlistTable"><tbody id="dlist" runat="server"></tbody></table>
        <div id="divUp" runat="server" visible="false"><a href="RegistInfo.aspx?Action=update&ID=<%= ResourceId %>&RegisterID=<%= hidMRegisterID.Value %>">修改报名</a>
            <input type="button" value="撤销报名" onclick="cancelRegist()" /></div>
        <div id="divSingn" runat="server" visible="false"><a href="RegistSingn.aspx?ID=<%= ResourceId %>">签到</a></div>
    </form>
    <p><a href="RegistShow.aspx?Action=mload&ID=<%= ResourceId %>">刷新</a></p>
    <script type="text/javascript">
        function cancelRegist() {
            var x = new XMLHttpRequest();
            x.open('GET', 'RegistShow.aspx?Action=del&ID=<%= ResourceId %>&MRegisterID=' + document.getElementById('hidMRegisterID').value);
            x.onload = function () {
                alert(JSON.parse(unescape(x.responseText)).Summary);
                location.href = 'RegistShow.aspx?Action=mload&ID=<%= ResourceId %>';
            };
            x.send();
        }
    </script>
</body>
</html>

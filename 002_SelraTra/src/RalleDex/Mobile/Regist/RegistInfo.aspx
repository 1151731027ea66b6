<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Regist.RegistInfo" %>
<!DOCTYPE html>
<html>
<head><title>填写报名信息</title></head>
<body>
    <form id="form1" runat="server">
        <h2 id="txttitle" runat="server"></h2>
        <input type="hidden" id="UpType" runat="server" />
        <input type="text" id="txtComPanyName" runat="server" />
        <input type="text" id="txtTrainingBeginDate" runat="server" />
        <input type="text" id="txtTrainingEndDate" runat="server" />
        <input type="text" id="Mobile" runat="server" />
        <input type="text" id="MemberName" runat="server" />
        <input type="radio" id="Radio10" name="RadName0" value="1" runat="server" /><label for="Radio10">男</label>
        <input type="radio" id="Radio20" name="RadName0" value="0" runat="server" /><label for="Radio20">女</label>
        <select id="JobTitle" runat="server"><option value="1">总经理</option><option value="2">副总经理</option><option value="3">部门经理</option><option value="11">基层人员</option></select>
        <select id="IsHotel" runat="server"><option value="1">标准单人间</option><option value="2">标准双人间（合住）</option><option value="0">不住</option></select>
        <div id="UpFormList" runat="server"></div>
    </form>
</body>
</html>

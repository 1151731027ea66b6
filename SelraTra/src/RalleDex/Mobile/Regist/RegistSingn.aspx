<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Regist.RegistSingn" %>
<!DOCTYPE html>
<html>
<head><title>现场签到</title></head>
<body>
    <form id="form1" runat="server">
        <h2 id="txttitle" runat="server"></h2>
        <div id="txtTrainingClassName" runat="server"></div>
        <div id="txtStudyDate" runat="server"></div>
        <div id="txtTrainingBeginDate" runat="server"></div>
        <div id="txtStudyPlace" runat="server"></div>
        <div id="txtcontent" runat="server"></div>
        <div id="divSingnNo" runat="server"></div>
        <div id="divSingnYes" runat="server"></div>
        <input type="text" id="MemberName" runat="server" />
        <input type="text" id="Mobile" runat="server" />
        <p><%= RegisterWX %></p>
    </form>
</body>
</html>

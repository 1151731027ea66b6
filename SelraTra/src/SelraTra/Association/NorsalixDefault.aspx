<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.NorsalixDefault" %>
<%@ Register Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" TagPrefix="uc" TagName="NorsalixLeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/HfLeftMenu.ascx" TagPrefix="uc" TagName="HfLeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenu.ascx" TagPrefix="uc" TagName="StepMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenuRalvario.ascx" TagPrefix="uc" TagName="StepMenuRalvario" %>
<%@ Register Src="~/SelraTra/UserControl/StandStepMenu.ascx" TagPrefix="uc" TagName="StandStepMenu" %>
<%@ Register Src="~/SelraTra/UserControl/ServiceBoxNewSelf.ascx" TagPrefix="uc" TagName="ServiceBoxNewSelf" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>入会申请</title></head>
<body>
<form id="form1" runat="server">
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" />
    <uc:HfLeftMenu ID="HfLeftMenu" runat="server" Visible="false" />
    <uc:StepMenu ID="StepMenu1" runat="server" />
    <uc:StepMenuRalvario ID="StepMenu2" runat="server" Visible="false" />
    <uc:StandStepMenu ID="StandStepMenu1" runat="server" />
    <uc:ServiceBoxNewSelf ID="ServiceBoxNewSelf" runat="server" />
    <p>会员期限：<%= membermonth %> 年</p>
    <p data-status="<%= mstatus %>" data-membertype="<%= memberType2 %>">申请状态：<%= mstatus %></p>
    <p><a href="../PrireVan/PropMemberAdd.aspx">填写入会申请表</a>
       <button type="button" onclick="post({method:'<%= RegType == 2 ? "submitRalvario" : "submit" %>',typeId:'1'})">提交入会申请</button></p>
    <p><select name="hidId" id="hidId"><option value="1">单位会员</option><option value="5">理事</option><option value="6">常务理事</option></select>
       <select name="hidData" id="hidData"><option value="1">入会申请表</option><option value="2">承诺函</option><option value="3">汇款单</option></select>
       <button type="submit" name="method" value="down">下载</button></p>
    <div id="result"></div>
</form>
<script type="text/javascript">
    var JsonCompany = <%= JsonCompany %>, MemberRecommandStatus = <%= MemberRecommandStatus %>, depid = '<%= depid %>';
    function post(data) {
        fetch(location.pathname, { method: 'POST', body: new URLSearchParams(data), credentials: 'same-origin' })
            .then(function (r) { return r.json(); })
            .then(function (r) { document.getElementById('result').innerText = r.Summary || '提交失败'; });
    }
</script>
</body>
</html>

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
       <button type="button" onclick="post({method:'submit',typeId:'1'})">提交入会申请</button></p>
    <input type="hidden" name="hidId" id="hidId" /><input type="hidden" name="hidData" id="hidData" />
    <div id="result"></div>
</form>
<script type="text/javascript">
    var JsonCompany = <%= JsonCompany %>, MemberRecommandStatus = <%= MemberRecommandStatus %>, depid = '<%= depid %>';
    function post(data) {
        fetch(location.pathname, { method: 'POST', body: new URLSearchParams(data), credentials: 'same-origin' })
            .then(function (r) { return r.text(); })
            .then(function (t) { document.getElementById('result').innerText = t; });
    }
</script>
</body>
</html>

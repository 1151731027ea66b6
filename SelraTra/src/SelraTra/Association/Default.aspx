<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.Default" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenu.ascx" TagPrefix="uc" TagName="StepMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenuRalvario.ascx" TagPrefix="uc" TagName="StepMenuRalvario" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenuHz.ascx" TagPrefix="uc" TagName="StepMenuHz" %>
<%@ Register Src="~/SelraTra/UserControl/StandStepMenu.ascx" TagPrefix="uc" TagName="StandStepMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StandStepMenuHz.ascx" TagPrefix="uc" TagName="StandStepMenuHz" %>
<%@ Register Src="~/SelraTra/UserControl/MemberNotice.ascx" TagPrefix="uc" TagName="MemberNotice" %>
<%@ Register Src="~/SelraTra/UserControl/MyFeeList.ascx" TagPrefix="uc" TagName="MyFeeList" %>
<%@ Register Src="~/SelraTra/UserControl/NorsalixMyFeeList.ascx" TagPrefix="uc" TagName="NorsalixMyFeeList" %>
<%@ Register Src="~/SelraTra/UserControl/MyMailList.ascx" TagPrefix="uc" TagName="MyMailList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>入会申请</title></head>
<body>
<form id="form1" runat="server">
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <uc:StepMenu ID="StepMenu1" runat="server" Visible="false" />
    <uc:StepMenuRalvario ID="StepMenu2" runat="server" Visible="false" />
    <uc:StepMenuHz ID="StepMenu15" runat="server" Visible="false" />
    <% if (RegType == 15) { %><uc:StandStepMenuHz ID="StandStepMenuHz1" runat="server" /><% } else { %><uc:StandStepMenu ID="StandStepMenu1" runat="server" /><% } %>
    <uc:MemberNotice ID="MemberNotice1" runat="server" />
    <p>会员期限：<%= membermonth %> 年</p>
    <table><tbody id="MemberTypeList" runat="server"></tbody></table>
    <p><a href="<%= RegType == 2 ? "RalvarioNotice.aspx" : "../PrireVan/PropMemberAdd.aspx" %>">填写入会申请表</a>
       <button type="button" onclick="post({method:'<%= RegType == 2 ? "submitRalvario" : RegType == 15 ? "submitHz" : "submit" %>',typeId:'1'})">提交入会申请</button>
       <button type="button" onclick="SelraTra.Association.Default.SetIsRepresent(function (res) { document.getElementById('result').innerText = res.error ? res.error.Message : '已申请代表企业'; })">申请代表企业</button>
       <a href="QuitMember.aspx?typeId=1">退会</a></p>
    <p><select name="hidId" id="hidId"><option value="1">单位会员</option><option value="5">理事</option><option value="6">常务理事</option></select>
       <select name="hidData" id="hidData"><option value="1">入会申请表</option><option value="2">承诺函</option><option value="3">汇款单</option></select>
       <button type="submit" name="method" value="down">下载</button></p>
    <% if (RegType == 6 && Convert.ToString(Session["MemberType"]) == "2") { %><uc:NorsalixMyFeeList ID="NorsalixMyFee1" runat="server" /><% } else { %><uc:MyFeeList ID="MyFee1" runat="server" /><% } %>
    <uc:MyMailList ID="MyMail1" runat="server" />
    <div id="result"></div>
</form>
<script type="text/javascript">
    var JsonCompany = <%= JsonCompany %>, mstatus = <%= mstatus %>, memberType = <%= memberType2 %>;
    function post(data) {
        var body = new URLSearchParams(data);
        fetch(location.pathname, { method: 'POST', body: body, credentials: 'same-origin' })
            .then(function (r) { return r.json(); })
            .then(function (r) { document.getElementById('result').innerText = r.Summary || '提交失败'; });
    }
</script>
</body>
</html>

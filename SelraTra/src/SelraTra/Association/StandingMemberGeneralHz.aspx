<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.StandingMemberGeneralHz" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>理事/常务理事申请</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>理事/常务理事申请</h1>
    <div id="state" data-membertype="<%= CMemberType %>" data-registertype="<%= RegisterType %>"></div>
    <select id="MemberType"><option value="5">理事</option><option value="6">常务理事</option></select>
    <input type="button" value="申请" onclick="apply()" />
    <div id="result"></div>
    <script type="text/javascript">
        var company = <%= JsonCompany %>;
        function apply() {
            var mt = document.getElementById('MemberType').value;
            var body = new URLSearchParams({ StatusID: company.length ? company[0].StatusID : 0, MemberType: mt });
            fetch('StandingMemberGeneralHz.aspx?method=save', { method: 'POST', body: body, credentials: 'same-origin' })
                .then(function (r) { return r.json(); })
                .then(function (rc) {
                    if (rc.Code == 100) location.href = 'StandingMemberAddHz.aspx?ID=' + rc.Summary + '&MemberType=' + mt;
                    else document.getElementById('result').innerText = rc.Summary;
                });
        }
    </script>
</body>
</html>

<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.TabPage.NorsalixDefault" %>
<%@ Register Src="~/SelraTra/UserControl/MemberNotice.ascx" TagPrefix="uc" TagName="MemberNotice" %>
<div class="tabpage-membership">
    <uc:MemberNotice ID="MemberNotice1" runat="server" />
    <p>会员期限：<%= membermonth %> 年</p>
    <p data-status="<%= mstatus %>" data-membertype="<%= memberType2 %>">申请状态：<%= mstatus %></p>
    <p><a href="/SelraTra/PrireVan/PropMemberAdd.aspx">填写入会申请表</a>
       <button type="button" onclick="tabPost({method:'submit',typeId:'1'})">提交入会申请</button></p>
    <input type="hidden" name="hidId" id="hidId" /><input type="hidden" name="hidData" id="hidData" />
    <div id="tabResult"></div>
    <script type="text/javascript">
        var JsonCompany = <%= JsonCompany %>, MemberRecommandStatus = <%= MemberRecommandStatus %>, depid = '<%= depid %>';
        function tabPost(data) {
            fetch(location.pathname, { method: 'POST', body: new URLSearchParams(data), credentials: 'same-origin' })
                .then(function (r) { return r.text(); })
                .then(function (t) { document.getElementById('tabResult').innerText = t; });
        }
    </script>
</div>

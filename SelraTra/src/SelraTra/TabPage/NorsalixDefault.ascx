<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.TabPage.NorsalixDefault" %>
<%@ Register Src="~/SelraTra/UserControl/MemberNotice.ascx" TagPrefix="uc" TagName="MemberNotice" %>
<div class="tabpage-membership">
    <uc:MemberNotice ID="MemberNotice1" runat="server" />
    <p>会员期限：<%= membermonth %> 年</p>
    <p data-status="<%= mstatus %>" data-membertype="<%= memberType2 %>">申请状态：<%= mstatus %></p>
    <p><a href="/SelraTra/PrireVan/PropMemberAdd.aspx">填写入会申请表</a>
       <button type="button" onclick="tabPost({method:'<%= RegType == 2 ? "submitRalvario" : "submit" %>',typeId:'1'})">提交入会申请</button></p>
    <p><select name="hidId" id="hidId"><option value="1">单位会员</option><option value="5">理事</option><option value="6">常务理事</option></select>
       <select name="hidData" id="hidData"><option value="1">入会申请表</option><option value="2">承诺函</option><option value="3">汇款单</option></select>
       <button type="submit" name="method" value="down">下载</button></p>
    <div id="tabResult"></div>
    <script type="text/javascript">
        var JsonCompany = <%= JsonCompany %>, MemberRecommandStatus = <%= MemberRecommandStatus %>, depid = '<%= depid %>';
        function tabPost(data) {
            fetch(location.pathname, { method: 'POST', body: new URLSearchParams(data), credentials: 'same-origin' })
                .then(function (r) { return r.json(); })
                .then(function (r) { document.getElementById('tabResult').innerText = r.Summary || '提交失败'; });
        }
    </script>
</div>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.Show" %>
<!DOCTYPE html>
<html>
<head><title>活动信息</title></head>
<body>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate>
            <h1 class="title"><%# Eval("Title") %></h1>
            <p class="info"><%# Eval("KindName") %> <%# Eval("PublicDate", "{0:yyyy-MM-dd}") %> 浏览：<span class="hits"><%# Eval("Hits") %></span></p>
            <div class="content"><%# Eval("Content") %></div>
        </ItemTemplate>
    </asp:Repeater>
    <script type="text/javascript">
        // 同意：按活动的申报类型打开申报表（数据采集 TypeID 1 在全国协会，10403015 为 1、10，用其数据采集表）；我要修改：打开已有的申报
        function gomyActivityregister(id, typeId, resourceId) {
            var page = { 1: '<%= SelraTra.Common.Util.RegType == 1 || SelraTra.Common.Util.RegType == 10 ? "NorsalixReporting/Norsalix_DevelopInfoAdd.aspx" : "DevelopInfoAdd.aspx" %>',
                12: 'PropertyServiceBasicInfo.aspx', 13: 'PropertyServiceInfo.aspx' }[typeId] || 'DevelopInfoAdd.aspx';
            location.href = page + '?resourceID=' + resourceId + (id ? '&id=' + id : '');
        }
    </script>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.MyActivitySingUpDefault" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivitySingUpList" Src="~/SelraTra/UserControl/ActivitySingUpList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyActivitySingUpList" Src="~/SelraTra/UserControl/MyActivitySingUpList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>活动报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h2>可报名的活动</h2>
    <uc:ActivitySingUpList ID="ActivitySingUpList1" runat="server" />
    <h2>我的活动报名</h2>
    <uc:MyActivitySingUpList ID="MyActivitySingUpList1" runat="server" />
    <script type="text/javascript">
        function NewEdit(id) { location = 'ActivitySingUpInfo.aspx?method=edit&cid=' + id; }
        var _trclass = {
            NewEdit: NewEdit,
            // every association's activity registration is changed on ActivitySingUpInfo.aspx, the one registration page of activities (it reads the association type itself)
            ZzsEdit: NewEdit, NorsalixEdit: NewEdit, GdEdit: NewEdit, BJEdit: NewEdit, CdEdit: NewEdit, GyEdit: NewEdit,
            del: function (id) {
                if (!confirm('确定删除该报名？')) return;
                fetch('ActivitySingUpInfo.aspx?method=del&ID=' + id, { credentials: 'same-origin' }).then(function (r) { return r.text(); })
                    .then(function (t) { alert(unescape(eval('(' + t + ')').text)); location.reload(); });
            }
        };
    </script>
</body>
</html>

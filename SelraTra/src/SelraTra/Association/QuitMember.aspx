<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.QuitMember" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>退会申请</title></head>
<body>
<form id="form1" runat="server">
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidType" runat="server" />
    <p>退会原因：</p>
    <textarea id="txtRemark" runat="server"></textarea>
    <input type="button" id="btnSave" runat="server" value="申请退会" onclick="quit()" />
    <div id="result"></div>
</form>
<script type="text/javascript">
    function quit() {
        var body = new URLSearchParams({ method: 'save', typeId: document.getElementById('hidType').value,
            id: document.getElementById('hidId').value, remark: document.getElementById('txtRemark').value });
        fetch(location.pathname, { method: 'POST', body: body, credentials: 'same-origin' })
            .then(function (r) { return r.text(); })
            .then(function (t) { document.getElementById('result').innerText = t; });
    }
</script>
</body>
</html>

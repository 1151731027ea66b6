<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.BatchUploadNewProject" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>批量导入项目</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data" target="uploadFrame">
        <input type="file" name="file" />
        <input type="submit" value="导入" />
    </form>
    <iframe name="uploadFrame" style="display:none"></iframe>
    <script type="text/javascript">
        // 导入在隐藏框中提交，结果由框内脚本回调：出错时提示，完成后回到项目信息页
        var Upload = {
            Error: function (msg) { alert(msg); },
            Finish: function () { location.href = 'CreditInfoProjectInfo.aspx' + location.search; }
        };
    </script>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.MemberDetail" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员单位</title></head>
<body>
    <div id="detail"></div>
    <script>
        var MemberInfo = <%= MemberInfo %>;
        var DirectoryInfo = <%= DirectoryInfo %>;
        var ProjectCase = <%= ProjectCase %>;
    </script>
</body>
</html>

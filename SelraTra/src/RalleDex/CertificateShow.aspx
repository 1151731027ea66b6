<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.CertificateShow" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>证书</title></head>
<body>
    <form id="myForm" runat="server">
        <table id="PicShow" runat="server"><tr><td id="TdShow" runat="server"></td></tr></table>
        <div id="ProjectManagement" runat="server" visible="false"><img src="/<%= CertTemplateURL %>" alt="" /></div>
        <dl class="cert">
            <dt>姓名</dt><dd><%= Name %></dd><dt>性别</dt><dd><%= Sex %></dd><dt>身份证号</dt><dd><%= PostTitle %></dd>
            <dt>证书类别</dt><dd><%= CertType %></dd><dt>等级</dt><dd><%= CertLevel %></dd><dt>证书编号</dt><dd><%= CertNo %></dd>
            <dt>有效期</dt><dd><%= CertValidDate %></dd><dt>发证日期</dt><dd><%= CertCreateDate %></dd>
        </dl>
        <img src="<%= HeadPic %>" alt="" /> <img src="<%= QRCode %>" alt="" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoProjectInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>物业服务项目</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidId" runat="server" />
        <input type="hidden" id="hidApplyGood" runat="server" />
        <input type="hidden" id="hidHonorFile" runat="server" />
        <% if (row != null) { %>
        <div>企业：<%= row["CompanyName"] %>　状态：<%= row["ReportingStatus"] %>　项目数：<%= row["ProjectNum"] %>　面积：<%= row["ProjectArea"] %></div>
        <% } %>
        <a href="BatchUploadNewProject.aspx?id=<%= id %>&resourceid=<%= resourceid %>">批量导入项目</a>
        <table id="projects" data-url="<%= ResolveUrl("~/SelraTra/NorsalixCreditPlatform/AjaxProject.aspx") %>?method=GetCreditProjects&id=<%= id %>"></table>
    </form>
    <script>
        // 载入项目清单；每个项目（tbody 的 name 是其荣誉附件组号）下列出荣誉附件
        var projects = document.getElementById("projects"), x = new XMLHttpRequest();
        x.open("GET", projects.getAttribute("data-url"));
        x.onload = function () {
            projects.innerHTML = x.responseText;
            [].forEach.call(projects.tBodies, function (b) {
                var files = b.getAttribute("name") ? SelraTra.NorsalixCreditPlatform.CreditInfoProjectInfo.GetEditHonorFileList("<%= id %>", b.getAttribute("name")).value : "";
                if (files) b.insertAdjacentHTML("beforeend", "<tr><td colspan=\"20\">荣誉附件：" + files + "</td></tr>");
            });
        };
        x.send();
    </script>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchPracticing" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>执业名录</title></head>
<body>
    <ul class="navList">
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <form id="form1" runat="server">
        <input type="text" id="Name" runat="server" />
        <input type="text" id="EmployeeID" runat="server" />
        <input type="text" id="PostTitle" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="text" id="note" runat="server" />
        <input type="button" value="查询" onclick="search(this.form)" />
    </form>
    <script type="text/javascript">
        // 查询前先过验证（SearchCertificateVerify 的 CertificateVerify 记下 Cookie），再以条件打开本页
        function search(f) {
            var x = new XMLHttpRequest(), q = [];
            ["Name", "EmployeeID", "PostTitle", "CompanyName", "note"].forEach(function (n) { if (f[n].value) q.push(n + "=" + encodeURIComponent(f[n].value)); });
            x.open("POST", "<%= ResolveUrl("~/ajaxpro/RalleDex.SearchCertificateVerify,SelraTra.ashx") %>");
            x.setRequestHeader("X-AjaxPro-Method", "CertificateVerify");
            x.onload = function () { location.href = "SearchPracticing.aspx?" + q.join("&"); };
            x.send("{}");
        }
    </script>
    <div id="PracticingContent" runat="server">
        <img src="<%= URL %>" alt="" />
        <p id="practID" data-id="<%= _PractID %>"><%= _Name %> <%= _EmployeeID %> <%= _PostTitle %> <%= _CompanyName %></p>
        <form id="checkForm" method="post" action="SearchPracticing.aspx?action=checkcardid" onsubmit="return ask(this)">
            <input type="hidden" name="PractID" value="<%= _PractID %>" /> 身份证号 <input name="CardID" /> <input type="submit" value="核对后补充信息" />
        </form>
        <form id="addForm" method="post" action="SearchPracticing.aspx?action=addinfo" enctype="multipart/form-data" onsubmit="return ask(this)" hidden="hidden">
            <input type="hidden" name="PractID" value="<%= _PractID %>" />
            <select name="InfoType"><option value="1">证书</option><option value="2">培训</option><option value="3">竞赛</option><option value="4">荣誉</option><option value="5">不良记录</option></select>
            日期 <input name="InfoDate" /> 名称 <input name="InfoName" /> 单位 <input name="InfoCompanyName" /> 说明 <input name="InfoRemark" /> 手机 <input name="InfoMobile" />
            附件 <input type="file" name="file1" /> <input type="submit" value="提交" />
        </form>
        <script type="text/javascript">
            function ask(f) {
                fetch(f.action, { method: "POST", body: new FormData(f) }).then(function (r) { return r.json(); }).then(function (r) {
                    if (r.code != "200") alert(r.Summary);
                    else if (f.id == "checkForm") document.getElementById("addForm").hidden = false;
                    else alert("提交成功，等待审核");
                });
                return false;
            }
        </script>
        <h3>证书</h3><table><asp:Repeater ID="rptCertsList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>培训</h3><table><asp:Repeater ID="rptTrainList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>竞赛</h3><table><asp:Repeater ID="rptContestList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>荣誉</h3><table><asp:Repeater ID="rptHonorList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>不良记录</h3><table><asp:Repeater ID="rptBadNewsList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
    </div>
    <div id="PracticingContentNull" runat="server">没有查到执业人员</div>
    <div id="PracticingContentMore" runat="server">查到多人，请再输入条件</div>
</body>
</html>

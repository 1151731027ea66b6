<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Invest.InvestCustomerNorsalix" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>问卷调查</title>
<script type="text/javascript">
    var PageQuestion = [];
    // 每题：题号￡答案号(§分隔)￡填写的值(§分隔)，各题以￥分隔
    function answerInfo() {
        var all = [];
        for (var i = 0; i < PageQuestion.length; i++) {
            var q = PageQuestion[i], ids = [], vals = [], els = document.getElementsByName("AnswersFor_" + q);
            for (var j = 0; j < els.length; j++) {
                var e = els[j], p = e.id.split("_");
                if ((e.type == "radio" || e.type == "checkbox") && e.checked) { ids.push(p[2]); vals.push(""); }
                else if (e.type == "text" && e.value != "") { ids.push(p[2]); vals.push(e.value); }
            }
            all.push(q + "￡" + ids.join("§") + "￡" + vals.join("§"));
        }
        return all.join("￥");
    }
    function save() {
        RalleDex.SelraTra.Invest.InvestCustomerNorsalix.SaveAnswer("<%= RowID %>", answerInfo(), "<%= InvestType %>", function (res) {
            var r = eval(unescape(res.value));
            alert(r.result == "" ? "保存成功" : r.result);
        });
    }
    // 下一页：问卷之后还有说明页（sum 为其最大序号）时转到下一页
    function next() {
        RalleDex.SelraTra.Invest.InvestCustomerNorsalix.SaveNext("<%= RowID %>", answerInfo(), "<%= InvestType %>", function (res) {
            var r = eval(unescape(res.value));
            if (r.sum > <%= NextOrderID %>) location = "InvestListNorsalix.aspx?InvestType=<%= InvestType %>&OrderID=<%= NextOrderID + 1 %>";
            else alert(r.result == "" ? "已是最后一页" : r.result);
        });
    }
</script>
</head>
<body>
<form id="paramForm" runat="server">
    <h3 id="Title" runat="server"><%= InvestName %></h3>
    <p><%= InvestRemark %></p>
    <p><%= UserInfo %></p>
    <table><asp:PlaceHolder ID="dataHolder" runat="server" /></table>
    <script type="text/javascript"><asp:PlaceHolder ID="jsHolder" runat="server" /></script>
    <a id="prev_link" runat="server" href="InvestDefault.aspx">返回</a>
    <input type="button" id="btnSave" runat="server" value="保存" onclick="save()" />
    <input type="button" id="btnSave2" runat="server" value="提交" onclick="save()" />
    <input type="button" value="下一页" onclick="next()" />
</form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Invest.InvestCustomer" %>
<!DOCTYPE html>
<html>
<head><title>问卷调查</title>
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
    // 多选题的选项：勾选数超过该题（tr_题号）的 MaxAnswerCount 时不勾选
    function cb_onclick() {
        var e = window.event.target || window.event.srcElement, tr = document.getElementById("tr_" + e.id.split("_")[1]);
        var max = tr ? parseInt(tr.getAttribute("MaxAnswerCount"), 10) : 0, n = 0, els = document.getElementsByName(e.name);
        for (var i = 0; i < els.length; i++) if (els[i].type == "checkbox" && els[i].checked) n++;
        if (e.checked && max > 0 && n > max) { e.checked = false; alert("本题最多选" + max + "项"); }
    }
    function save() {
        RalleDex.SelraTra.Invest.InvestCustomer.SaveAnswer("<%= RowID %>", answerInfo(), "<%= InvestType %>", function (res) {
            var r = eval(unescape(res.value));
            alert(r.result == "" ? "保存成功" : r.result);
        });
    }
    // 下一页：问卷之后还有说明页（sum 为其最大序号）时转到下一页
    function next() {
        RalleDex.SelraTra.Invest.InvestCustomer.SaveNext("<%= RowID %>", answerInfo(), "<%= InvestType %>", function (res) {
            var r = eval(unescape(res.value));
            if (r.sum > <%= NextOrderID %>) location = "InvestList.aspx?InvestType=<%= InvestType %>&OrderID=<%= NextOrderID + 1 %>";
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

<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" Inherits="SelraTra.Review.BillItems" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <h1>纳税明细</h1>
    <table id="bills">
        <tr><th>序号</th><th>纳税人识别号</th><th>纳税主体</th><th>增值税</th><th>企业所得税</th><th>营业税</th><th>城建税</th><th>教育费附加</th><th>地方教育附加</th><th>房产税</th><th>城镇土地使用税</th><th>土地增值税</th><th>车船税</th><th>印花税</th><th>契税</th><th>耕地占用税</th><th>合计</th><th></th></tr>
        <%= itemsBuilder %>
    </table>
    <script type="text/javascript">
        // 第 i 行各项税额之和写入合计
        function rowSum(i) {
            var tr = document.getElementById('bills').rows[i + 1], sum = 0;
            tr.querySelectorAll('input').forEach(function (e) { if (!/^(TaxID|CompanyName|TotalTax)$/.test(e.className)) sum += +e.value || 0; });
            tr.querySelector('.TotalTax').value = Math.round(sum * 100) / 100;
        }
        document.getElementById('bills').onclick = function (e) {
            if (e.target.className != 'save') return;
            var body = new URLSearchParams();
            e.target.closest('tr').querySelectorAll('input').forEach(function (i) { body.append(i.className, i.value); });
            fetch('BillItems.aspx?method=save&developId=<%= HttpUtility.UrlEncode(RegisterID) %>', { method: 'POST', body: body, credentials: 'same-origin' })
                .then(function (r) { return r.text(); }).then(function (t) { if (t.charAt(0) == '{') alert(t); else location.reload(); });
        };
    </script>
</asp:Content>

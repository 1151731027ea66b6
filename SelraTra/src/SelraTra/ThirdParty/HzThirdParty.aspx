<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" Inherits="SelraTra.ThirdParty.HzThirdParty" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <uc:LeftMenu ID="LeftMenu" runat="server" />
    <h1>第三方服务机构信息</h1>
    <input type="hidden" id="hidID" runat="server" />
    <p>机构名称 <input type="text" name="WorkCompany" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("WorkCompany")) %>" /></p>
    <p>所在省份 <select name="Province"><%= GetSelectProvinces(proTable, GetValue("Province")) %></select></p>
    <table id="region"><%= GetRegionContent() %></table>
    <table id="achievements"><%= GetMainAchievements() %></table>
    <script type="text/javascript">
        // a region select changed (省份, 城市, 区县): the next select of its row (named by its cid) gets the areas under the
        // chosen one from the page, and the selects after that are emptied the same way
        var Member = {
            AddressChange: function (select) {
                var next = select.parentNode.parentNode.querySelector('select[name=' + select.getAttribute('cid') + ']'), x = new XMLHttpRequest();
                x.open('GET', '?method=GetCitys&name=' + encodeURIComponent(select.value) + '&dname=' + encodeURIComponent(next.getAttribute('dname')));
                x.onload = function () { next.innerHTML = x.responseText; if (next.getAttribute('cid')) Member.AddressChange(next); };
                x.send();
            }
        };
    </script>
</asp:Content>

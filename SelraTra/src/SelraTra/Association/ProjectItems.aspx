<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.ProjectItems" Title="在管项目" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <table id="projects" data-types="<%= typeValueBuilder %>">
        <tr><th>序号</th><th>所在地</th><th>项目名称</th><th>项目经理</th><th>联系电话</th><th>物业类型</th><th>建筑面积</th><th>物业费标准</th><th>缴费率</th><th>收费方式</th><th>业主委员会</th><th>备注</th><th>操作</th></tr>
        <%= itemsBuilder %>
    </table>
    <a href="ProjectItems.aspx?method=UpFinish&amp;CompanyMemberID=<%= HttpUtility.UrlEncode(CompanyMemberID) %>">完成上传</a>
    <asp:Button ID="btnSubmit" runat="server" Text="提交" Visible="false" OnClick="btnSubmit_Click" />
</asp:Content>

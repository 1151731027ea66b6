<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.RalvarioProjectItems" Title="荣誉及在管项目" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <table id="honors">
        <tr><th>荣誉名称</th><th>级别</th><th>颁发部门</th><th>获得时间</th><th>操作</th></tr>
        <asp:Literal ID="litHonor" runat="server" />
    </table>
    <table id="projects">
        <tr><th>项目名称</th><th>项目类型</th><th>所在区域</th><th>面积</th><th>项目经理</th><th>电话</th><th>所获荣誉</th><th class="hide">地址</th><th>操作</th></tr>
        <asp:Literal ID="litProject" runat="server" />
    </table>
</asp:Content>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.ProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目清单</title></head>
<body>
    <h1>在管项目清单</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidApplyGood" runat="server" />
    <p>分类面积 <%= typeValueBuilder %></p>
    <table id="projects">
        <thead><tr><th>序号</th><th>省市</th><th>项目名称</th><th>物业类型</th><th>建筑面积</th><th>合同截止</th><th>开发企业</th><th>负责人</th><th>物业费标准</th><th>收缴率</th><th>二手房均价</th><th>收费方式</th><th>业委会</th><th>获奖</th><th>项目来源</th><th>竣工年份</th><th>年耗电量</th><th>操作</th></tr></thead>
        <%= itemsBuilder %>
    </table>
    <% if (!string.IsNullOrEmpty(webResourceActivityID)) { %><a href="download.aspx?typeId=2&amp;id=<%= webResourceActivityID %>">导出项目清单</a><% } %>
    <% if (canSave) { %>
    <form method="post" action="ProjectItems.aspx?method=save">
        <input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        <p>省份 <select name="Province"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select>
           城市 <input type="text" name="City" /> 项目名称 <input type="text" name="ProjectName" /></p>
        <p>物业类型 <input type="text" name="PropertyType" /> 建筑面积 <input type="text" name="buildArea" /> 物业费标准 <input type="text" name="CostStandard" />
           二手房均价 <input type="text" name="HouseFold" /> 年耗电量 <input type="text" name="ElectricLoss" /></p>
        <p>合同截止 <input type="text" name="ContractCloseDate" /> 开发企业 <input type="text" name="DevelopName" /> 负责人 <input type="text" name="ProjectPerson" />
           收缴率 <input type="text" name="CostPercent" /> 收费方式 <input type="text" name="CostType" /> 业委会 <input type="text" name="QwnersCommittee" /></p>
        <p>获奖年份 <input type="text" name="RewardInfoYear" /> 获奖级别 <input type="text" name="RewardInfo" /> 项目来源 <input type="text" name="ProjectOrigin" /> 竣工年份 <input type="text" name="ProjectFinishYear" />
           <input type="submit" value="保存项目" /></p>
    </form>
    <form method="post" enctype="multipart/form-data" action="BatchUploadNewProject.aspx?developid=<%= HttpUtility.UrlEncode(hidId.Value) %>">
        <input type="file" name="file" /> <input type="submit" value="批量导入" />
    </form>
    <a href="ProjectItems.aspx?method=UpFinish&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">完成上传</a>
    <% } %>
</body>
</html>

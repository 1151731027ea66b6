<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.ProjectManagerArchiveInfo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>项目经理档案</title></head>
<body>
    <form id="form1" runat="server">
        <dl>
            <dt>物业服务企业</dt><dd><asp:Label ID="propertyManagementCompany" runat="server" /></dd>
            <dt>开发区域</dt><dd><asp:Label ID="areaForDevelopment" runat="server" /></dd>
            <dt>项目名称</dt><dd><asp:Label ID="projectName" runat="server" /></dd>
            <dt>所在区域</dt><dd><asp:Label ID="locationArea" runat="server" /></dd>
            <dt>建筑面积</dt><dd><asp:Label ID="builtArea" runat="server" /></dd>
            <dt>小区类型</dt><dd><asp:Label ID="communityType" runat="server" /></dd>
            <dt>项目经理</dt><dd><asp:Label ID="projectManagerName" runat="server" /></dd>
            <dt>性别</dt><dd><asp:Label ID="gender" runat="server" /></dd>
            <dt>出生日期</dt><dd><asp:Label ID="txtbirthDate" runat="server" /></dd>
            <dt>学历</dt><dd><asp:Label ID="education" runat="server" /></dd>
            <dt>政治面貌</dt><dd><asp:Label ID="politicalOutlook" runat="server" /></dd>
            <dt>职称或技能等级</dt><dd><asp:Label ID="titleOrSkillLevel" runat="server" /></dd>
            <dt>持有证书</dt><dd><asp:Label ID="holdCertificate" runat="server" /></dd>
            <dt>身份证号</dt><dd><asp:Label ID="cardId" runat="server" /></dd>
            <dt>手机</dt><dd><asp:Label ID="phoneNumber" runat="server" /></dd>
        </dl>
    </form>
</body>
</html>

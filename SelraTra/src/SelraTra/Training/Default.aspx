<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Training.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="TrainingList" Src="~/SelraTra/UserControl/TrainingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyTrainingList" Src="~/SelraTra/UserControl/MyTrainingList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>培训报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" Visible="false" />
    <uc:HfLeftMenu ID="HfLeftMenu1" runat="server" Visible="false" />
    <form id="form1" runat="server">
        <h2>培训</h2>
        <uc:TrainingList ID="TrainingList" runat="server" />
        <h2>我的培训报名</h2>
        <uc:MyTrainingList ID="MyTraining1" runat="server" />
    </form>
</body>
</html>

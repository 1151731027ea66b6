<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.StandStepMenu" %>
<asp:Literal ID="litStep" runat="server" Text="理事/常务理事推荐：填写推荐表 → 提交 → 协会审核"></asp:Literal>
<script type="text/javascript">var RecommenMemberType = <%= memberType %>, JsonRecommen = <%= JsonRecommen %>;</script>

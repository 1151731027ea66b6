<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.StepMenuHz" %>
<% if (ShowStepMenu) { %>
<div class="stepmenu">入会流程：填写申请表 → 提交申请 → 协会审核 → 入会</div>
<% } %>
<% if (ShowStepBox) { %>
<div id="stepStatus" data-status="<%= status %>" data-registertype="<%= RegisterType %>">申请状态：<%= status == 0 && row == null ? "未申请" : status == 1 ? "已提交，待审核" : status == 2 ? "退回修改" : status == 5 ? "审核中" : status == 6 ? "已入会" : status == 7 ? "已退会" : "填写中" %></div>
<% } %>

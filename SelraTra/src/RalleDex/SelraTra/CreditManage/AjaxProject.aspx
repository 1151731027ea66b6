<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.CreditManage.AjaxProject" %>

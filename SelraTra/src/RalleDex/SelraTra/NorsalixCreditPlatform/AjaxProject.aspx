<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.AjaxProject" %>

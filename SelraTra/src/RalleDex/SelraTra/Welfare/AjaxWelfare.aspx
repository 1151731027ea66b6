<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Welfare.AjaxWelfare" %>

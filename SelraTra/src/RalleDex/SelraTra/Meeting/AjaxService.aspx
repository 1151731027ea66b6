<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Meeting.AjaxService" %>

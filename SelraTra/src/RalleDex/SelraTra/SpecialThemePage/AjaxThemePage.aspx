<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.SpecialThemePage.AjaxThemePage" %>

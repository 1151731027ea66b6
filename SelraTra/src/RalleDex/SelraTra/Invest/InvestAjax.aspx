<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Invest.InvestAjax" %>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Appraise.download" %>

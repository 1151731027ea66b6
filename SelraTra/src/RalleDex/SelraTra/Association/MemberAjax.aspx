<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Association.MemberAjax" %>

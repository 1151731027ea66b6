<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.MemberInfoQuaderio" %>

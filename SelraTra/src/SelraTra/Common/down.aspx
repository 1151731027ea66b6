<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Common.down" %>
<form id="form1" runat="server"></form>

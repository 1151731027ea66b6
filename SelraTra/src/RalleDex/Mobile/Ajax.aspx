<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Ajax" %>
<form id="form1" runat="server"></form>

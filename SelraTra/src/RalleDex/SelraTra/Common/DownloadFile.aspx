<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Common.DownloadFile" %>

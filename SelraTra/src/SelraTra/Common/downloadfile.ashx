<%@ WebHandler Language="C#" Class="SelraTra.Common.downloadfile" %>

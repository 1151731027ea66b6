<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebRoot.MakeCheckImage" %>

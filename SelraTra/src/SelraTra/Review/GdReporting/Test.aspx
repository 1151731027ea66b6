<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.GdReporting.Test" %>

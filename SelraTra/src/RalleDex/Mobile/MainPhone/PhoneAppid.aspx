<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.MainPhone.PhoneAppid" %>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SystemManager.system.downLoad" %><%= Js %>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SystemManager.system.downFile" %><%= Js %>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.OfficeManagement.SystemManager.system.imgshow" %>

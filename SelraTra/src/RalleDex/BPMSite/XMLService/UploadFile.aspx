<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.BPMSite.XMLService.UploadFile" %>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Training.AjaxTraining" %>

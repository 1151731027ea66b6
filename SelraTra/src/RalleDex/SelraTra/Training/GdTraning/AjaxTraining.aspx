<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Training.GdTraning.AjaxTraining" %>

<%@ Application Inherits="RalleDex.Global" Language="C#" %>

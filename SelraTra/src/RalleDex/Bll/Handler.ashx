<%@ WebHandler Language="C#" Class="RalleDex.Bll.Handler" %>

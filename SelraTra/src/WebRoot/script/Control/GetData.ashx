<%@ WebHandler Language="C#" Class="WebRoot.script.Control.GetData" %>

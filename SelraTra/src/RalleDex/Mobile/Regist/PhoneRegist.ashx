<%@ WebHandler Language="C#" Class="RalleDex.Mobile.Regist.PhoneRegist" %>

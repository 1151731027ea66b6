<%@ WebHandler Language="C#" Class="RalleDex.Mobile.MainPhone.JSPhoneAppid" %>

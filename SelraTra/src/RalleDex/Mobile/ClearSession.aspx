<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.ClearSession" %>
<!DOCTYPE html>
<html><head><title></title></head><body></body></html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.WXIndex2018" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>协会</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="block"><h3>协会动态</h3><ul>
            <asp:Repeater ID="rpt109005" runat="server"><ItemTemplate><li><a href="NewsDetail.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block"><h3>通知公告</h3><ul>
            <asp:Repeater ID="rpt109006" runat="server"><ItemTemplate><li><a href="NewsDetail.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
    </form>
</body>
</html>

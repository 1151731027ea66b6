<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.WXForum.StudyScoreBank.WXIndex2019" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>学分题库</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="block"><h3>学习园地</h3><ul>
            <asp:Repeater ID="rpt108011" runat="server"><ItemTemplate><li><a href="../../NewsDetail.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block"><h3>题库练习</h3><ul>
            <asp:Repeater ID="rpt108021" runat="server"><ItemTemplate><li><a href="../../NewsDetail.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block"><h3>考试信息</h3><ul>
            <asp:Repeater ID="rpt108031" runat="server"><ItemTemplate><li><a href="../../NewsDetail.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block"><h3>学分查询</h3><ul>
            <asp:Repeater ID="rpt108041" runat="server"><ItemTemplate><li><a href="../../NewsDetail.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.RCenterDefault_norsalix" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>研究中心</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="top"><% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %></div>
        <div class="block" id="b_rptFocus"><ul>
            <asp:Repeater ID="rptFocus" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rptNews_top"><h3><a href="NewsList.aspx?NewsClassID=108210">中心要闻</a></h3><ul>
            <asp:Repeater ID="rptNews_top" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rptCView"><h3><a href="NewsList.aspx?NewsClassID=108220">中心观点</a></h3><ul>
            <asp:Repeater ID="rptCView" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rptPRegulations"><h3><a href="NewsList.aspx?NewsClassID=108320">政策法规</a></h3><ul>
            <asp:Repeater ID="rptPRegulations" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rptAddTax"><h3><a href="NewsList.aspx?NewsClassID=108230">增值税专栏</a></h3><ul>
            <asp:Repeater ID="rptAddTax" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rptAnalysis"><h3><a href="NewsList.aspx?NewsClassID=108330">数据分析</a></h3><ul>
            <asp:Repeater ID="rptAnalysis" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_Repeater1"><h3><a href="NewsList.aspx?NewsClassID=108300">研究报告</a></h3><ul>
            <asp:Repeater ID="Repeater1" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("SecondTitle") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="org"><%= OrgContent %></div>
        <div class="links"><% if (Srca1 != "") { %><a href="<%= GetLinka(Linka1) %>" target="_blank"><img src="<%= Srca1 %>" alt="" /></a><% } %><% if (Srca2 != "") { %><a href="<%= GetLinka(Linka2) %>" target="_blank"><img src="<%= Srca2 %>" alt="" /></a><% } %></div>
    </form>
</body>
</html>

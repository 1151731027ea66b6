<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.FacDefault" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>设施网</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="top"><% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %></div>
        <div class="block" id="b_rptFocus"><ul>
            <asp:Repeater ID="rptFocus" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9050"><h3><a href="NewsList.aspx?NewsClassID=9050">设施动态</a></h3><ul>
            <asp:Repeater ID="rpt9050" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9070"><h3><a href="NewsList.aspx?NewsClassID=9070">设施政策</a></h3><ul>
            <asp:Repeater ID="rpt9070" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9080"><h3><a href="NewsList.aspx?NewsClassID=9080">设施标准</a></h3><ul>
            <asp:Repeater ID="rpt9080" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9090"><h3><a href="NewsList.aspx?NewsClassID=9090">设施技术</a></h3><ul>
            <asp:Repeater ID="rpt9090" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9100"><h3><a href="NewsList.aspx?NewsClassID=9100">设施产品</a></h3><ul>
            <asp:Repeater ID="rpt9100" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9110"><h3><a href="NewsList.aspx?NewsClassID=9110">设施案例</a></h3><ul>
            <asp:Repeater ID="rpt9110" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9120"><h3><a href="NewsList.aspx?NewsClassID=9120">设施企业</a></h3><ul>
            <asp:Repeater ID="rpt9120" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9130"><h3><a href="NewsList.aspx?NewsClassID=9130">设施展会</a></h3><ul>
            <asp:Repeater ID="rpt9130" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9140"><h3><a href="NewsList.aspx?NewsClassID=9140">设施培训</a></h3><ul>
            <asp:Repeater ID="rpt9140" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
        <div class="block" id="b_rpt9150"><h3><a href="NewsList.aspx?NewsClassID=9150">设施下载</a></h3><ul>
            <asp:Repeater ID="rpt9150" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater>
        </ul></div>
    </form>
</body>
</html>

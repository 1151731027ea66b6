<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SystemManager.system.downFile" %><%= Js %><% if (Request.QueryString["Action"] == null && Request.QueryString["FileID"] != null) { %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>附件</title></head>
<body>
    <h3>下载</h3>
    <div id="downList"></div>
    <h3>编辑</h3>
    <div id="editList"></div>
    <iframe id="delFrame" style="display:none"></iframe>
    <p>文件名 <input type="text" id="FileName" />
        <input type="button" value="查找" onclick="show(get('?Action=getfileid&FileID=' + FileID + '&FileName=' + fileName()))" />
        <input type="button" value="按文件名删除" onclick="get('?Action=delfilename&FileID=' + FileID + '&FileName=' + fileName()); load()" /></p>
    <p><label><input type="checkbox" id="IsConvert" />挪到回收站</label>
        <input type="button" value="删除整组" onclick="get('?Action=delfile&FileID=' + FileID + '&IsConvert=' + (document.getElementById('IsConvert').checked ? 1 : 0)); load()" /></p>
    <p><input type="button" value="服务器设置" onclick="show(get('?Action=setting'))" />
        <input type="button" value="新文件组号" onclick="show(get('?Action=getmaxfileid'))" />
        <input type="button" value="上传的文件归入本组" onclick="show(get('?Action=setfileid&FileID=' + FileID))" /></p>
    <pre id="answer"></pre>
    <form method="get" action="downFile.aspx">
        <input type="hidden" name="Action" value="downloadwebservicesfile" />
        录音文件 <input type="text" name="FileName" /> 目录 <input type="text" name="UserPath" />
        <label><input type="checkbox" name="isWuye" value="true" />物业录音</label>
        <input type="submit" value="下载" />
    </form>
    <script type="text/javascript">
        var FileID = <%= COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["FileID"]) %>;
        function get(url) { var x = new XMLHttpRequest(); x.open("GET", url, false); x.send(); return x.responseText; }
        function fileName() { return encodeURIComponent(escape(document.getElementById("FileName").value)); }
        function show(t) { document.getElementById("answer").innerText = t; }
        function load() {
            document.getElementById("downList").innerHTML = get('?Action=getdowloadlist&FileID=' + FileID);
            document.getElementById("editList").innerHTML = get('?Action=geteditlist&FileID=' + FileID);
        }
        // del 的回答在 delFrame 中调用 parent._File.Reload(iHTML)：iHTML 是 escape 过的编辑列表
        var _File = {
            Reload: function (iHTML) {
                document.getElementById("editList").innerHTML = unescape(iHTML);
                document.getElementById("downList").innerHTML = get('?Action=getdowloadlist&FileID=' + FileID);
            }
        };
        // 编辑列表中每个文件的删除链接：class 为 delFile，data-id 为文件号
        document.getElementById("editList").onclick = function (e) {
            var id = e.target.getAttribute("data-id");
            if (id && confirm("删除这个文件？"))
                document.getElementById("delFrame").src = '?Action=del&ID=' + id + '&UserID=<%= HttpUtility.UrlEncode(Request.QueryString["UserID"]) %>&ContractID=<%= HttpUtility.UrlEncode(Request.QueryString["ContractID"]) %>';
        };
        load();
    </script>
</body>
</html><% } %>
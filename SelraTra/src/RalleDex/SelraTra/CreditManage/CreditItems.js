// 优良信息、不良行为页面的行内脚本（行由 ExcellentInfo.aspx.cs、NegativeInfo.aspx.cs 写出）
// 审核列的通过/未通过：单选框的 name 即同名隐藏框的 id，选中的值（1 通过，0 未通过）写进隐藏框随行保存
function SetCheck(r) {
    document.getElementById(r.name).value = r.value;
}
// 载入时隐藏框按已选的单选框取值，没有选的为空
document.addEventListener('DOMContentLoaded', function () {
    [].forEach.call(document.querySelectorAll('input[type=hidden][value="1,0"]'), function (h) {
        var c = document.querySelector('input[type=radio][name="' + h.id + '"]:checked');
        h.value = c ? c.value : '';
    });
});
// 舟山平台的附件（FileUrl）：打开文件地址
function downLoadFile(url) {
    window.open(url);
}
// 行的附件组（FileID）的上传按钮：在 ID 所指处放上选文件框（可多选），选好的文件随组号交上传处（upFile.ashx，存入该组），
// 然后在 UploadProgress 所指处列出组内文件（downFile.aspx?Action=getdowloadlist）和附件组页面（downFile.aspx?FileID=）的链接
function ns_swfupload(o) {
    var box = document.createElement("input");
    box.type = "file";
    box.multiple = true;
    box.onchange = function () {
        var d = new FormData(), x = new XMLHttpRequest();
        d.append("FileID", o.FileID);
        [].forEach.call(box.files, function (f) { d.append("Filedata", f); });
        x.open("POST", "../../SystemManager/system/upFile.ashx", false);
        x.send(d);
        var r = JSON.parse(x.responseText);
        alert(r.Summary);
        if (r.Code != 100) return;
        listFiles(o.UploadProgress, o.FileID);
        box.value = "";
    };
    document.getElementById(o.ID).appendChild(box);
}
function listFiles(progress, fileId) {
    var x = new XMLHttpRequest();
    x.open("GET", "../../SystemManager/system/downFile.aspx?Action=getdowloadlist&FileID=" + fileId, false);
    x.send();
    document.getElementById(progress).innerHTML = x.responseText + "<a href='../../SystemManager/system/downFile.aspx?FileID=" + fileId + "' target='_blank'>附件</a>";
}
// 行的附件列表（SystemFile.GetEditList）中文件的删除链接（class 为 delFile，data-id 为文件号）：在隐藏框中打开
// downFile.aspx?Action=del 删除该文件，其回答调用 parent._File.Reload(iHTML)：iHTML 是该组余下文件的编辑列表（escape 过），
// 换下原列表；上传后已列出组内文件的（UploadProgress 有内容），按行的附件组重列
var _File = {
    list: null,
    Reload: function (iHTML) {
        var l = this.list, cell = l.closest("td"), progress = cell.querySelector("[id^=fsUploadProgress]");
        l.insertAdjacentHTML("afterend", unescape(iHTML));
        l.parentNode.removeChild(l);
        if (progress.innerHTML) listFiles(progress.id, cell.querySelector("input[id$=_FileID]").value);
    }
};
document.addEventListener('click', function (e) {
    if (e.target.className != 'delFile' || !confirm("删除这个文件？")) return;
    var frame = document.getElementById("delFrame") || document.body.appendChild(document.createElement("iframe"));
    frame.id = "delFrame";
    frame.style.display = "none";
    _File.list = e.target.closest("ul");
    frame.src = "../../SystemManager/system/downFile.aspx?Action=del&ID=" + e.target.getAttribute("data-id");
});

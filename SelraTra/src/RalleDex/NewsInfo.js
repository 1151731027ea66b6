// The attachment links of the news pages (class File, written by their GetNewsContent): the download page gives the
// file under its own name by its encrypted ID, in place of the link's own address (the file's stored path).
var _File = {
    Download: function (id) {
        if (window.event) window.event.preventDefault();
        location.href = 'SystemManager/system/downFile.aspx?ID=' + encodeURIComponent(id);
    }
};

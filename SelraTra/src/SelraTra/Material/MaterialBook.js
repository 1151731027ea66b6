// 资料征订（Material/MaterialBookNews、Association/MaterialBook）：征订单 bookForm 的提交。
// BookList：<Root><Items>，带 data-item 的字段各成一个元素，带 data-book 的字段为 <Item><Book> 的属性；
// BillList：<Root><Items>，带 data-bill 的字段各成一个元素（需要发票时）。两者都经两次 escape 发送。
function xmlText(v) { return String(v).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;"); }
function xmlOf(f, attr) {
    var s = "", b = "", els = f.querySelectorAll("[" + attr + "]"), books = attr == "data-item" ? f.querySelectorAll("[data-book]") : [];
    for (var i = 0; i < els.length; i++) { var n = els[i].getAttribute(attr); s += "<" + n + ">" + xmlText(els[i].value) + "</" + n + ">"; }
    for (var j = 0; j < books.length; j++) b += " " + books[j].getAttribute("data-book") + "=\"" + xmlText(books[j].value) + "\"";
    return "<Root><Items>" + s + (b ? "<Item><Book" + b + " /></Item>" : "") + "</Items></Root>";
}
function saveBook(f) {
    var num = +f.Num.value, each = num * f.hidUnitPrice.value, mail = 0;
    for (var i = 0; i < PostJson.length; i++) if (PostJson[i].ParamValueID == f.MailType1.value) mail = +PostJson[i].ParamValue;
    f.BookNum.value = num;
    f.EachPrice.value = each.toFixed(2);
    f.MailPrice.value = mail.toFixed(2);
    if (f.BookSum) f.BookSum.value = each.toFixed(2);
    f.PayPrice.value = (each + mail).toFixed(2);
    f.BookList.value = escape(escape(xmlOf(f, "data-item")));
    if (f.BillList) f.BillList.value = f.rdoIsBill.value == "1" ? escape(escape(xmlOf(f, "data-bill"))) : "";
    fetch(f.action, { method: "POST", credentials: "same-origin", body: new URLSearchParams(new FormData(f)) })
        .then(function (r) { return r.json(); })
        .then(function (r) { alert((r.result || r.Code) == 100 ? "提交成功" : r.msg || r.Msg); });
    return false;
}
window.addEventListener("load", function () {
    var f = document.getElementById("bookForm"), u = UserInfo[0] || {}, b = BookList[0], bound = f.MailType1.options.length > 0;
    for (var i = 0; !bound && i < PostJson.length; i++) f.MailType1.add(new Option(PostJson[i].ParamValueName, PostJson[i].ParamValueID));
    f.MailContactName.value = b ? b.ContactName : u.ContactName || "";
    f.MailContactMobile.value = b ? b.ContactMobile : u.ContactMobile || "";
    f.MailAddress.value = b ? b.MailAddress : u.ContactAddress || "";
    if (b) { f.MailType1.value = b.MailType; f.Num.value = b.BookNum || (b.Item && b.Item[0] ? b.Item[0].BookNum : 1); }
    var bill = f.querySelectorAll("[data-bill]");
    for (var j = 0; typeof BillList != "undefined" && BillList[0] && j < bill.length; j++) bill[j].value = BillList[0][bill[j].getAttribute("data-bill")] || "";
});

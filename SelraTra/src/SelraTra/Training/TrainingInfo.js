// 培训报名（TrainingInfo*.aspx）：报名表单 regForm 的提交、以往信息、修改时的回填。
// valList：第一行 会员ID,班次名称,班次ID,班次ID,人数,报名费,住宿费,住宿餐费,午餐费；其后每位人员一行，
// 值按 fieldset.person 中字段的顺序以逗号连接；行与行以 # 分隔。BillList：发票字段“名称\t值”以 ㊣ 连接。
// 订酒店的页面（_norsalix、_gd）另送 HotelID 与 DateList（所选住宿日期）。
function trainingClass() {
    var c = document.querySelector("input[name=CID]:checked"), cls = TJSON[0];
    for (var i = 0; c && i < TJSON.length; i++) if (TJSON[i].TrainingClassID == c.value) cls = TJSON[i];
    cls.ShowPrice = c ? parseFloat(c.closest("tr").lastElementChild.textContent) : cls.Balance / cls.Amount;
    return cls;
}
function fill(box, row, suffix) {
    var els = box.querySelectorAll("[name]");
    for (var i = 0; row && i < els.length; i++) {
        var k = els[i].name.replace(suffix || "", "");
        if (k == "Invoice") k = "ID";
        if (row[k] != null) els[i].value = row[k];
    }
}
function addPerson(row) {
    var ps = document.querySelectorAll("#regForm fieldset.person"), p = ps[ps.length - 1], n = p.cloneNode(true);
    p.parentNode.insertBefore(n, p.nextSibling);
    fill(n, row || {});
    return n;
}
function saveRegist(f) {
    var cls = trainingClass(), ps = f.querySelectorAll("fieldset.person"), rows = [], hotel = 0, bill = [], stand = 0, sing = 0;
    for (var i = 0; i < ps.length; i++) {
        var v = [], els = ps[i].querySelectorAll("[name]");
        ps[i].querySelector("[name=ComPanyName]").value = MJSON[0].RegisterID;
        for (var j = 0; j < els.length; j++) v.push(els[j].value.replace(/[,#§]/g, " "));
        rows.push(v.join(","));
        var h = ps[i].querySelector("[name=Is_Hotel]").value;
        hotel += h == 1 ? +cls.HotelPrice || 0 : h == 2 ? +cls.HotelPrice2 || 0 : 0;
        if (h == 1) sing++; else if (h == 2) stand++;
    }
    // the hotel booking of pages that offer it: the hotel chosen and its days checked, each as 日期,双人间人数,单人间人数, by #
    var hn = document.getElementById("HotelName"), d = document.querySelectorAll("input[name=HoteDay]:checked"), days = [];
    for (var k = 0; k < d.length; k++) days.push(d[k].value + "," + stand + "," + sing);
    if (f.DateList) { f.HotelID.value = hn ? hn.value : "0"; f.DateList.value = hn && hn.value != "0" ? days.join("#") : ""; }
    f.rid.value = cls.ResourceID;
    f.valList.value = [MJSON[0].ID, cls.TrainingClassName, cls.TrainingClassID, cls.TrainingClassID, ps.length, cls.ShowPrice * ps.length, hotel, 0, 0].join(",") + "#" + rows.join("#");
    var bs = f.querySelectorAll("fieldset.bill [name]");
    for (var k = 0; k < bs.length; k++) bill.push(bs[k].name + "\t" + bs[k].value);
    f.BillList.value = f.BillCompanyName0.value ? bill.join("㊣") : "";
    if (f.Cooperate && document.getElementById("Cooperate")) f.Cooperate.value = document.getElementById("Cooperate").value;
    send(f.action, f, function (r) { alert(r.status == 445 ? "报名成功" : r.msg || r.text || r.message); });
    return false;
}
function send(url, f, done) {
    fetch(url, { method: "POST", credentials: "same-origin", body: f ? new URLSearchParams(new FormData(f)) : null })
        .then(function (r) { return r.json(); }).then(done);
}
// 以往信息：最近一次报名的联系人、证书与发票寄送，连同修改、删除、人员列表的入口
function oldInfo(f) {
    send("?method=getoldinfo", null, function (rows) {
        if (!rows.length) { alert("没有以往的报名"); return; }
        fill(f.querySelector("fieldset.contact"), rows[0]);
        document.getElementById("oldReg").innerHTML = rows[0].RegisterID + " <a href='?method=edit&ID=" + rows[0].ID + "'>修改</a> <a href='?method=del&ID=" + rows[0].ID
            + "' onclick=\"return confirm('删除这次报名？')\">删除</a> <a href='?method=NewList&id=" + rows[0].ID + "'>报名人员</a>";
    });
}
window.addEventListener("load", function () {
    var f = document.getElementById("regForm"), job = document.getElementById("JobTitleHidden");
    if (job) f.JobTitle.innerHTML = job.innerHTML;
    for (var i = 0; i < NJSON.length; i++) i == 0 ? fill(f.querySelector("fieldset.person"), NJSON[0]) : addPerson(NJSON[i]);
    fill(f.querySelector("fieldset.bill"), BillJSON[0], "0");
});

// 住宅、非住宅星级申报的荣誉表格：新增一行（序号_R_Honor* 为表格 1，序号_NR_Honor* 为表格 2，保存时按序号读取），删除勾选的行
function addHonorRow(table, n, prefix) {
    var i = 0;
    [].forEach.call(table.querySelectorAll('input[name=check_type' + n + ']'), function (c) { i = Math.max(i, +c.value + 1); });
    var tr = table.insertRow(-1);
    tr.innerHTML = "<td><input type='checkbox' name='check_type" + n + "' value='" + i + "' /></td>"
        + "<td><input name='" + i + prefix + "HonorName' /></td><td><input name='" + i + prefix + "HonorLevel' /></td>"
        + "<td><input type='date' name='" + i + prefix + "HonorDate' /></td>";
}
function addRow11(table, n) { addHonorRow(table, n, '_R_'); }
function addRow12(table, n) { addHonorRow(table, n, '_NR_'); }
function isdel() { return confirm('确定删除选中的行？'); }
function deleteRow(name, table) {
    [].forEach.call(table.querySelectorAll('input[name=' + name + ']:checked'), function (c) { table.deleteRow(c.closest('tr').rowIndex); });
}
// 已存荣誉、证书的日期框（onfocus 调 WdatePicker，格式 yyyy-MM-dd；只读的框也由它选日期）改用浏览器的日期选择
function WdatePicker() {
    var e = window.event && window.event.target;
    if (e && e.type != 'date') { e.type = 'date'; e.readOnly = false; }
}

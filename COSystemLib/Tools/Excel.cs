/*
 * Reads one column from a data row for export, turning a missing row, a missing column or a
 * database null into an empty string.
 */
using System.Data;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 导出 Excel 用的取值
    /// </summary>
    public class Excel
    {
        /// <summary>取数据行中某列的值，没有该列时为空串</summary>
        public object GetDataRow(DataRow dr, string column)
        {
            if (dr == null || string.IsNullOrEmpty(column) || !dr.Table.Columns.Contains(column) || dr[column] == System.DBNull.Value)
                return string.Empty;
            return dr[column];
        }
    }
}

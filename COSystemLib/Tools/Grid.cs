/*
 * Reads the column settings of one grid from System_GridColumn, sorted by OrderNo; the grid number
 * is bound as a parameter and any extra condition text goes in before the ordering.
 */
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 表格列设置（System_GridColumn：GridID 表格号，ColumnCN 中文列名，ColumnEN 字段名，OrderNo 顺序）
    /// </summary>
    public class Grid
    {
        /// <summary>某表格的列，condition 为以 And 开头的附加条件</summary>
        public DataTable Query(int gridId, string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@GridID", gridId);
            DataTable dt = new DataTable();
            // A null condition adds nothing; any other text is inserted as is, so it must begin
            // with And to keep the Where clause valid.
            DataSource.Query("Select * From System_GridColumn Where GridID=@GridID " + (condition ?? string.Empty) + " Order By OrderNo", pl, dt);
            return dt;
        }
    }
}

/*
 * Reads association notices for members. The paged query first counts the matching rows, then
 * fetches one window of rows numbered by Row_Number. The caller's where and order strings are
 * spliced into both statements as they stand, so they must refer to the table as A.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 协会发给会员的通知（Register_CompanyMember_Message）：PowerType 为可见的会员类型（逗号分隔），
    /// 自 StartDate 起 ValidDays 天内有效
    /// </summary>
    public class CompanyMember_Message
    {
        /// <summary>分页查询（条件以 " and " 开头，表别名 A；order 为空按发布时间倒序），pageIndex 从 0 起</summary>
        public DataTable GetByQuery(int pageSize, int pageIndex, string where, string order, out int recordCount)
        {
            DataTable cnt = new DataTable();
            DataSource.Query("Select Count(1) From Register_CompanyMember_Message A Where 1=1 " + where, cnt);
            // An empty count result yields 0 rather than an exception.
            recordCount = cnt.Rows.Count > 0 ? PublicFuction.CNullToInt(cnt.Rows[0][0]) : 0;
            ParameterList pl = new ParameterList();
            // Example: pageSize 20 and pageIndex 2 give Start 40 and End 60, so rows 41 to 60 are
            // returned; pageIndex 0 gives rows 1 to 20.
            pl.addParameter("@Start", pageSize * pageIndex);
            pl.addParameter("@End", pageSize * (pageIndex + 1));
            DataTable dt = new DataTable();
            // With no order given, ID Desc breaks ties between notices with the same StartDate, so
            // consecutive pages neither overlap nor skip rows.
            DataSource.Query(@"Select * From (Select A.*,Row_Number() Over(Order By " + (string.IsNullOrEmpty(order) ? "A.StartDate Desc,A.ID Desc" : order) + @") RowNo
                From Register_CompanyMember_Message A Where 1=1 " + where + ") T Where RowNo>@Start And RowNo<=@End Order By RowNo", pl, dt);
            return dt;
        }

        /// <summary>按ID取通知</summary>
        public DataTable GetMessageById(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // Returns an empty table when no notice has that ID.
            DataSource.Query("Select * From Register_CompanyMember_Message Where ID=@ID", pl, dt);
            return dt;
        }
    }
}

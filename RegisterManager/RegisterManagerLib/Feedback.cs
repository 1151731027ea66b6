/*
 * Stores, pages, edits and deletes member feedback rows in Register_Feedback through the shared
 * DataSource helper. Insert and Update both build their parameters from the same column list
 * through Params, so a caller's Hashtable must use the bare column names as keys. GetByQuery runs
 * a count query and then a page query with the same caller-supplied filter, so the two results
 * always describe the same row set.
 */
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员意见反馈（Register_Feedback）
    /// </summary>
    public class Feedback
    {
        /// <summary>
        /// Hashtable keys read by Params, each bound as "@" plus the name; a missing key is bound
        /// as null, and Insert's IsNull then turns a null MemberID into 0.
        /// </summary>
        private static readonly string[] Columns = { "MemberID", "FeedbackTitle", "FeedbackContent", "Email" };

        /// <summary>分页查询（条件以 " and " 开头，表别名 A），pageIndex 从 0 起</summary>
        public DataTable GetByQuery(int pageSize, int pageIndex, string where, string order, out int recordCount)
        {
            DataTable cnt = new DataTable();
            // The filter is appended after "Where 1=1", so it must begin with " and " and refer to
            // the table as A, exactly as in the page query below.
            DataSource.Query("Select Count(1) From Register_Feedback A Where 1=1 " + where, cnt);
            // An empty count result gives recordCount 0 rather than an exception.
            recordCount = cnt.Rows.Count > 0 ? PublicFuction.CNullToInt(cnt.Rows[0][0]) : 0;
            ParameterList pl = new ParameterList();
            // Row_Number starts at 1, so the window is (Start, End]: pageSize 20 and pageIndex 2
            // give Start 40 and End 60, which returns rows 41 to 60.
            pl.addParameter("@Start", pageSize * pageIndex);
            pl.addParameter("@End", pageSize * (pageIndex + 1));
            DataTable dt = new DataTable();
            // With no order given, rows are numbered newest ID first; a caller-supplied order must
            // also use alias A, because it sits inside the inner select.
            DataSource.Query(@"Select * From (Select A.*,Row_Number() Over(Order By " + (string.IsNullOrEmpty(order) ? "A.ID Desc" : order) + @") RowNo
                From Register_Feedback A Where 1=1 " + where + ") T Where RowNo>@Start And RowNo<=@End Order By RowNo", pl, dt);
            return dt;
        }

        /// <summary>新增反馈，返回新ID</summary>
        public ReturnCode Insert(Hashtable data, out long id)
        {
            // id stays 0 unless the insert succeeds and the identity row comes back.
            id = 0;
            ParameterList pl = Params(data);
            DataTable dt = new DataTable();
            // Both statements run in one batch, so SCOPE_IDENTITY returns the ID of this insert;
            // CreateDate comes from the database clock.
            ReturnCode rc = DataSource.Query(@"Insert Into Register_Feedback(MemberID,FeedbackTitle,FeedbackContent,Email,CreateDate) Values(IsNull(@MemberID,0),@FeedbackTitle,@FeedbackContent,@Email,getdate());
                Select SCOPE_IDENTITY() ID", pl, dt);
            if (rc.Code == ReturnCode.Success && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                rc.Summary = "保存成功";
            }
            return rc;
        }

        /// <summary>修改反馈</summary>
        public ReturnCode Update(Hashtable data, long id)
        {
            // Email is bound here too, but the statement below does not write it, so Update
            // changes only MemberID, title and content.
            ParameterList pl = Params(data);
            pl.addParameter("@ID", id);
            ReturnCode rc = DataSource.Execute("Update Register_Feedback Set MemberID=@MemberID,FeedbackTitle=@FeedbackTitle,FeedbackContent=@FeedbackContent Where ID=@ID", pl);
            if (rc.Code == ReturnCode.Success) rc.Summary = "保存成功";
            return rc;
        }

        /// <summary>删除反馈</summary>
        public ReturnCode Delete(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", id);
            ReturnCode rc = DataSource.Execute("Delete From Register_Feedback Where ID=@ID", pl);
            if (rc.Code == ReturnCode.Success) rc.Summary = "删除成功";
            return rc;
        }

        /// <summary>
        /// Builds one parameter per entry in Columns from the caller's Hashtable.
        /// </summary>
        private static ParameterList Params(Hashtable data)
        {
            ParameterList pl = new ParameterList();
            foreach (string c in Columns)
                pl.addParameter("@" + c, data[c]);
            return pl;
        }
    }
}

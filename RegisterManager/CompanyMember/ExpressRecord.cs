using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>协会寄给会员的邮件记录（Register_ExpressRecord）</summary>
    public class ExpressRecord
    {
        /// <summary>某会员的邮件记录，按寄出日期倒序</summary>
        public DataTable GetExpressRecords(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_ExpressRecord Where MemberID=@MemberID Order By SendDate Desc,ID Desc", pl, dt);
            return dt;
        }

        /// <summary>分页查询邮件记录；where 为调用方拼好的条件，分页从 0 起，默认按寄出日期倒序</summary>
        public DataTable GetOrderExpressRecords(int pageSize, int pageIndex, string where, string orderBy, out int recordCount)
        {
            string from = " From Register_ExpressRecord Where 1=1 " + where;
            DataTable dtCount = new DataTable();
            DataSource.Query("Select Count(1)" + from, dtCount);
            recordCount = dtCount.Rows.Count > 0 ? PublicFuction.CNullToInt(dtCount.Rows[0][0]) : 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@Begin", pageIndex * pageSize);
            pl.addParameter("@End", (pageIndex + 1) * pageSize);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From (Select *,ROW_NUMBER() Over (Order By " + (string.IsNullOrEmpty(orderBy) ? "SendDate Desc,ID Desc" : orderBy) + ") RowNum"
                + from + ") T Where RowNum>@Begin And RowNum<=@End Order By RowNum", pl, dt);
            return dt;
        }

        /// <summary>一条邮件记录的发货详情</summary>
        public DataTable GetExpressRecordDetail(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_ExpressRecord Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>一条邮件记录的发货详情（快递公司名 ExpressName）</summary>
        public DataTable GetExRecordDetailZzs(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select *,ExpressCompany ExpressName From Register_ExpressRecord Where ID=@ID", pl, dt);
            return dt;
        }
    }
}

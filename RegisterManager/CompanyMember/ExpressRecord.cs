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
    }
}

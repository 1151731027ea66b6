using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 企业申报信息（Register_CompanyDeveloperInfo）
    /// </summary>
    public class CompanyDeveloperInfo
    {
        /// <summary>某会员的申报信息，最新的在前</summary>
        public DataTable GetBymemberid(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyDeveloperInfo Where MemberID=@MemberID Order By ID Desc", pl, dt);
            return dt;
        }
    }
}

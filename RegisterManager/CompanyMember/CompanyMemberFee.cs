/*
 * Reads one member's fee records from Register_CompanyMemberFee, returning every column as a
 * DataTable.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>会费记录（Register_CompanyMemberFee）</summary>
    public class CompanyMemberFee
    {
        /// <summary>某会员的会费记录，按年度倒序</summary>
        public DataTable GetFeeListByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            // The string id is converted to Int64 before binding, so the parameter is numeric.
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // Newest fee year first; rows of the same year fall back to higher ID first.
            DataSource.Query("Select * From Register_CompanyMemberFee Where MemberID=@MemberID Order By FeeYear Desc,ID Desc", pl, dt);
            return dt;
        }
    }
}

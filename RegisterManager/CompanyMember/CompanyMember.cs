using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 单位会员（Register_CompanyMember）
    /// </summary>
    public class CompanyMember
    {
        /// <summary>取某会员（Register_Member.ID）的单位会员资料</summary>
        public DataTable GetCompanyMember(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberID);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyMember Where MemberID=@MemberID", pl, dt);
            return dt;
        }

        /// <summary>会员（Register_Member）资料，含单位类型、会员类型与标志图片地址（System_File.URL）</summary>
        public DataTable GetRegister_MemberByID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.*,C.CompanyType,S.MemberType As StatusMemberType,F.URL From Register_Member A Left Join Register_CompanyMember C On C.MemberID=A.ID Left Join Register_CompanyMember_Status S On S.MemberID=A.ID Left Join System_File F On F.FileID=A.LogoFileID Where A.ID=@ID", pl, dt);
            return dt;
        }
    }
}

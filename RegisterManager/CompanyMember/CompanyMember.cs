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

        /// <summary>会员（Register_Member）及其单位的类型、简介与标志图片地址（URL）</summary>
        public DataTable GetRegister_MemberByID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.*,C.CompanyType,C.CompanyInfo,F.URL From Register_Member A
                               Left Join Register_CompanyMember C On C.MemberID=A.ID
                               Left Join System_File F On F.FileID=C.LogoFileID
                               Where A.ID=@ID", pl, dt);
            return dt;
        }
    }
}

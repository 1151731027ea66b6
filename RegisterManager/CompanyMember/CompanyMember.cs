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

        /// <summary>取会员账号资料，附单位会员类型、状态与标志图片地址（URL）</summary>
        public DataTable GetRegister_MemberByID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.*,B.MemberType As CompanyMemberType,B.Status As CompanyMemberStatus,
                    case when isnull(B.MemberType,0)>1 and B.Status=6 then 1 else 0 end As IsMember,
                    IsNull(F.FilePath,'') As URL
                From Register_Member A with(nolock)
                    left join Register_CompanyMember_Status B with(nolock) on A.ID=B.MemberID
                    left join System_File F with(nolock) on F.ID=A.FileLogo
                Where A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>更换会员标志图片（System_File.ID）</summary>
        public ReturnCode UpdateRegister_MemberFileLogo(string memberID, string fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberID));
            pl.addParameter("@FileLogo", PublicFuction.CNullToInt64(fileID));
            return DataSource.Execute("Update Register_Member Set FileLogo=@FileLogo Where ID=@ID", pl);
        }
    }
}

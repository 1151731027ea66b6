using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员账号（Register_Member）
    /// </summary>
    public class Member
    {
        /// <summary>按条件（" And A.xxx=..."，表别名 A）查会员账号，带当前会员状态</summary>
        public DataTable Query(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.*,B.Status CompanyMemberStatus From Register_Member A
                Left Join Register_CompanyMember_Status B On B.ID=(Select Max(S.ID) From Register_CompanyMember_Status S Where S.MemberID=A.ID)
                Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>当前登录会员（Session["WEBUserID"]）的账号记录，未登录或不存在时为 null</summary>
        public DataRow GetMember()
        {
            object id = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["WEBUserID"];
            if (id == null) return null;
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(id));
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>按条件（表别名 A）取会员的账号类型 MemberType，没有时为 0</summary>
        public int GetMemberType(string where)
        {
            DataTable dt = Query(where);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["MemberType"]) : 0;
        }

        /// <summary>会员的注册类型 RegisterType</summary>
        public string GetRegisterType(string memberID)
        {
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(memberID));
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["RegisterType"]) : "";
        }

        /// <summary>单位名称：单位名称+管理员姓名</summary>
        public string GetZwhName(string memberID)
        {
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(memberID));
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]) + PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]) : "";
        }
    }
}

using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员（Register_Member，A）及其入会状态（Register_CompanyMember_Status，B）
    /// </summary>
    public class Member
    {
        /// <summary>当前登录会员（Session["WEBUserID"]）的记录，没有时返回 null</summary>
        public DataRow GetMember()
        {
            object id = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["WEBUserID"];
            if (id == null) return null;
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(id));
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>按条件（以 " And ..." 开头，A 为会员表）取会员</summary>
        public DataTable Query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.*,B.Status From Register_Member A
                               Left Join Register_CompanyMember_Status B On A.ID=B.MemberID
                               Where 1=1 " + condition, null, dt);
            return dt;
        }

        /// <summary>按条件（以 " and ..." 开头）取会员资料（手机端按 WeChatID 找会员）</summary>
        public DataTable GetMemberInfo(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_Member Where 1=1 " + condition, null, dt);
            return dt;
        }

        /// <summary>
        /// 手机端按手机号登记会员（存储过程 Register_Member_UpPhoneMember）：参数 @Mobile, @MemberName, @PostCode, @Phone,
        /// @Address, @WorkCompany, @WeChatID, @PassWord；没有该手机号的会员时新增，有时更新资料与微信号
        /// </summary>
        public ReturnCode UpPhoneMember(ParameterList pl)
        {
            return DataSource.RunProc("Register_Member_UpPhoneMember", pl);
        }

        /// <summary>会员的入会状态（Register_CompanyMember_Status.Status），没有时为 0</summary>
        public int GetMemberType(string condition)
        {
            DataTable dt = Query(condition);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["Status"]) : 0;
        }

        /// <summary>会员单位的注册类型（Register_CompanyMember.RegisterType）</summary>
        public string GetRegisterType(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query("Select RegisterType From Register_CompanyMember Where MemberID=@MemberID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>会员的单位名称（Register_Member.ZwhName）</summary>
        public string GetZwhName(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query("Select ZwhName From Register_Member Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }
    }
}

using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 服务平台发布的资源（WEB_Resource：培训、会议、活动等通知）及其栏目（WEB_ResourceKind）
    /// </summary>
    public class Resource
    {
        /// <summary>取栏目，where 为以 and 开头的条件，A 为 WEB_ResourceKind</summary>
        public DataTable QueryKindList(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From WEB_ResourceKind A with(nolock) Where 1=1 " + where + " Order By A.KindID", dt);
            return dt;
        }

        /// <summary>取一条资源</summary>
        public DataTable GetResourceById(string resourceId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceId));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From WEB_Resource A with(nolock) Where A.ResourceID=@ResourceID", pl, dt);
            return dt;
        }

        /// <summary>某栏目已发布的最新 top 条资源（ID 即 ResourceID）</summary>
        public DataTable QueryKindResource(string kindId, int top)
        {
            return KindResource(kindId, top, "", 0, false);
        }

        /// <summary>
        /// 某栏目已发布的资源，附当前会员的报名数（SignUpCount，Register_WebResourceActivity）；
        /// onlyOpen 为 true 时只取未截止的。where 为以 and 开头的条件，A 为 WEB_Resource。
        /// </summary>
        public DataTable QueryKindResource2(string kindId, int top, string where, string memberId, bool onlyOpen)
        {
            return KindResource(kindId, top, where, PublicFuction.CNullToInt64(memberId), onlyOpen);
        }

        /// <summary>同 QueryKindResource2，只取未截止的</summary>
        public DataTable GdQueryKindResource(string kindId, int top, string where, string memberId)
        {
            return KindResource(kindId, top, where, PublicFuction.CNullToInt64(memberId), true);
        }

        private DataTable KindResource(string kindId, int top, string where, long memberId, bool onlyOpen)
        {
            string strSQL = "Select Top " + (top > 0 ? top : 99) + @" A.*,A.ResourceID As ID,
                    (Select Count(*) From Register_WebResourceActivity S with(nolock) Where S.ResourceID=A.ResourceID And S.MemberID=@MemberID) As SignUpCount
                From WEB_Resource A with(nolock)
                Where A.KindID=@KindID And IsNull(A.Flag,1)=1 And (A.StartDate Is Null Or A.StartDate<=GETDATE()) "
                + (onlyOpen ? " And (A.EndDate Is Null Or A.EndDate>=GETDATE()) " : "")
                + where + " Order By A.PublicDate Desc,A.ResourceID Desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToInt64(kindId));
            pl.addParameter("@MemberID", memberId);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }
    }
}

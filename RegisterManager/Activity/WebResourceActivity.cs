using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 会员参加的信息采集活动（Register_WebResourceActivity）
    /// </summary>
    public class WebResourceActivity
    {
        /// <summary>某会员的活动申报，resourceID 为空时取全部</summary>
        public DataTable GetWebResourceActivity(string memberID, string resourceID = null)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            string sql = "Select A.*,B.Title,B.TypeID,B.KindID From Register_WebResourceActivity A Left Join WEB_Resource B On A.ResourceID=B.ID Where A.MemberID=@MemberID";
            if (!string.IsNullOrEmpty(resourceID))
            {
                pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceID));
                sql += " And A.ResourceID=@ResourceID";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql + " Order By A.CreateDate Desc", pl, dt);
            return dt;
        }

        /// <summary>活动信息（WEB_Resource），含允许参加的会员类型 MemberType</summary>
        public DataTable GetResourceInfo(string resourceID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(resourceID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From WEB_Resource Where ID=@ID", pl, dt);
            return dt;
        }
    }
}

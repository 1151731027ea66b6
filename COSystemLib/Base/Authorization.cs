using System.Data;
using System.Web;

namespace COSystemLib.Base
{
    /// <summary>
    /// 后台用户（Session["UserID"]）对某功能的权限（System_UserPower：UserID, FunctionID, CanView, CanModify, CanDelete）
    /// </summary>
    public class Authorization
    {
        public bool View { get; private set; }
        public bool Modify { get; private set; }
        public bool Delete { get; private set; }

        public Authorization(string functionId)
        {
            object userId = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["UserID"];
            if (userId == null) return;
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToInt64(userId));
            pl.addParameter("@FunctionID", functionId);
            DataTable dt = new DataTable();
            DataSource.Query("Select CanView,CanModify,CanDelete From System_UserPower Where UserID=@UserID And FunctionID=@FunctionID", pl, dt);
            if (dt.Rows.Count == 0) return;
            View = PublicFuction.CNullToInt(dt.Rows[0]["CanView"]) == 1;
            Modify = PublicFuction.CNullToInt(dt.Rows[0]["CanModify"]) == 1;
            Delete = PublicFuction.CNullToInt(dt.Rows[0]["CanDelete"]) == 1;
        }
    }
}

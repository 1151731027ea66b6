using System.Data;
using System.Web;

namespace COSystemLib.Base
{
    /// <summary>
    /// 后台用户（Session["UserID"]）对某功能的权限（System_UserRight：UserID, FunctionID, RightQuery, RightAdd, RightModify, RightDelete）
    /// </summary>
    public class Authorization
    {
        public bool Query { get; private set; }
        public bool Add { get; private set; }
        public bool Modify { get; private set; }
        public bool Delete { get; private set; }

        public Authorization(string functionId)
        {
            HttpContext ctx = HttpContext.Current;
            object userId = ctx != null && ctx.Session != null ? ctx.Session["UserID"] : null;
            if (userId == null) return;
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToInt64(userId));
            pl.addParameter("@FunctionID", functionId);
            DataTable dt = new DataTable();
            DataSource.Query("Select RightQuery,RightAdd,RightModify,RightDelete From System_UserRight Where UserID=@UserID And FunctionID=@FunctionID", pl, dt);
            if (dt.Rows.Count == 0) return;
            Query = PublicFuction.CNullToInt(dt.Rows[0]["RightQuery"]) == 1;
            Add = PublicFuction.CNullToInt(dt.Rows[0]["RightAdd"]) == 1;
            Modify = PublicFuction.CNullToInt(dt.Rows[0]["RightModify"]) == 1;
            Delete = PublicFuction.CNullToInt(dt.Rows[0]["RightDelete"]) == 1;
        }
    }
}

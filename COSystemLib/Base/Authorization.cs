/*
 * Computes one admin user's rights on a module when constructed. It reads UserID from the session
 * and asks the database for the highest CanView, CanAdd, CanModify and CanDelete over every role
 * the user holds for that module. Each result becomes a flag, so a right granted by any one role
 * counts.
 */
using System.Data;
using System.Web;

namespace COSystemLib.Base
{
    /// <summary>
    /// 后台用户（Session["UserID"]）对某功能模块的权限：由用户所属角色在 System_RoleRight 中的授权合并而成。
    /// </summary>
    public class Authorization
    {
        public bool View { get; private set; }
        public bool Add { get; private set; }
        public bool Modify { get; private set; }
        public bool Delete { get; private set; }

        /// <summary>
        /// With no HTTP context, session or UserID, all four flags stay false. An aggregate query
        /// without GROUP BY returns one row even when no role matches. Its NULLs become 0 through
        /// CNullToInt, so the flags stay false then too.
        /// </summary>
        public Authorization(string moduleCode)
        {
            object userId = HttpContext.Current != null && HttpContext.Current.Session != null ? HttpContext.Current.Session["UserID"] : null;
            if (userId == null) return;
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToInt64(userId));
            pl.addParameter("@ModuleCode", moduleCode);
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Max(R.CanView) CanView,Max(R.CanAdd) CanAdd,Max(R.CanModify) CanModify,Max(R.CanDelete) CanDelete
                From System_RoleRight R Inner Join System_RoleUser U On R.RoleID=U.RoleID
                Where U.UserID=@UserID And R.ModuleCode=@ModuleCode", pl, dt);
            if (dt.Rows.Count == 0) return;
            DataRow r = dt.Rows[0];
            View = PublicFuction.CNullToInt(r["CanView"]) > 0;
            Add = PublicFuction.CNullToInt(r["CanAdd"]) > 0;
            Modify = PublicFuction.CNullToInt(r["CanModify"]) > 0;
            Delete = PublicFuction.CNullToInt(r["CanDelete"]) > 0;
        }
    }
}

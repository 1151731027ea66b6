using System.Data;
using System.Web;

namespace COSystemLib.Base
{
    /// <summary>
    /// 后台用户（Session["UserID"]）对某功能的权限（System_UserFunction：UserID, FunctionID, CanModify）
    /// </summary>
    public class Authorization
    {
        private readonly string _functionId;

        public Authorization(string functionId)
        {
            _functionId = functionId;
        }

        /// <summary>是否有修改（保存）权限</summary>
        public bool Modify
        {
            get
            {
                object userId = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["UserID"];
                if (userId == null) return false;
                ParameterList pl = new ParameterList();
                pl.addParameter("@UserID", PublicFuction.CNullToInt64(userId));
                pl.addParameter("@FunctionID", _functionId);
                DataTable dt = new DataTable();
                DataSource.Query("Select CanModify From System_UserFunction Where UserID=@UserID And FunctionID=@FunctionID", pl, dt);
                return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) == 1;
            }
        }
    }
}

/*
 * Exposes the signed-in user's ID and the client address from the current HTTP context. Other data
 * classes use these when logging and filtering by rights. The file also offers two queries on
 * System_Users. Both static properties return neutral values (0 or an empty string) instead of
 * throwing when there is no request or session.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统用户（System_Users）与当前登录用户（会话中的 UserID）
    /// </summary>
    public class SystemUsers
    {
        /// <summary>当前登录用户的 ID（Session["UserID"]），未登录为 0</summary>
        public static long UserID
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                if (ctx == null || ctx.Session == null) return 0;
                return PublicFuction.CNullToInt64(ctx.Session["UserID"]);
            }
        }

        /// <summary>当前请求的客户端地址</summary>
        public static string UserHostAddress
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                if (ctx == null) return string.Empty;
                // Reading Request throws HttpException when no request is available in this
                // context, such as during application start. That case becomes an empty string.
                try
                {
                    return ctx.Request.UserHostAddress ?? string.Empty;
                }
                catch (HttpException)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>按条件（以 And 开头，别名 A）查询用户</summary>
        public DataTable Query(string condition)
        {
            DataTable dt = new DataTable();
            // The condition is appended as SQL text, so it must start with And and refer to the
            // table as A.
            DataSource.Query("Select A.* From " + SystemTable.System_Users + " A Where 1=1 " + (condition ?? string.Empty), null, dt);
            return dt;
        }

        /// <summary>工号（certificateName）是否已被其他用户使用</summary>
        public bool IsExistsWorkNo(string workNo, string userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@WorkNo", workNo);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userId));
            DataTable dt = new DataTable();
            // Excluding the user's own ID lets an existing user keep their work number. Only a
            // clash with another user returns true.
            DataSource.Query("Select Count(*) From " + SystemTable.System_Users + " Where certificateName=@WorkNo And UserID<>@UserID", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }
    }
}

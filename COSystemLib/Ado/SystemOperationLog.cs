/*
 * Writes rows to System_OperationLog in two shapes. The current-user overloads take the user from
 * the session and the IP from the request, and fill Summary, OperatorDate and TypeID. The platform
 * overloads take user and IP from the caller and fill Content, BusinessCode and CreateTime. Both
 * stamp the time with the database's GetDate.
 */
using System;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 操作日志（System_OperationLog）
    /// </summary>
    public class SystemOperationLog
    {
        /// <summary>记一条当前用户的操作日志</summary>
        public ReturnCode add(string content)
        {
            // No business code, an empty key name and key value 0.
            return add(content, string.Empty, string.Empty, 0);
        }

        /// <summary>记一条操作日志，并注明业务编码与业务记录（键名、键值）</summary>
        public ReturnCode add(string content, string businessCode, string keyName, long keyValue)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Summary", content ?? string.Empty);
            // An empty business code is passed as null rather than an empty string.
            pl.addParameter("@TypeID", string.IsNullOrEmpty(businessCode) ? null : businessCode);
            pl.addParameter("@KeyName", keyName ?? string.Empty);
            pl.addParameter("@KeyValue", SqlDbType.BigInt, 0, keyValue);
            pl.addParameter("@IP", SystemUsers.UserHostAddress);
            return DataSource.Execute("Insert Into System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID,KeyName,KeyValue) "
                + "Values(@UserID,@Summary,GetDate(),@IP,@TypeID,@KeyName,@KeyValue)", pl);
        }

        /// <summary>记一条服务平台日志（登录等），操作人、来源 IP 由调用方给出</summary>
        /// <param name="userId">操作人（服务平台会员为 0）</param>
        /// <param name="content">内容</param>
        /// <param name="ip">来源 IP</param>
        /// <param name="typeId">类别（2 服务平台登录），记入 BusinessCode</param>
        public ReturnCode add(string userId, string content, string ip, string typeId)
        {
            ParameterList pl = new ParameterList();
            // Callers pass "0" for platform members, which converts to user 0.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userId));
            pl.addParameter("@Content", content ?? string.Empty);
            pl.addParameter("@BusinessCode", typeId ?? string.Empty);
            pl.addParameter("@IP", ip ?? string.Empty);
            // KeyName and KeyValue are fixed at '' and 0, since these entries are not tied to a
            // business record.
            return DataSource.Execute("Insert Into System_OperationLog(UserID,Content,BusinessCode,KeyName,KeyValue,IP,CreateTime) "
                + "Values(@UserID,@Content,@BusinessCode,'',0,@IP,GetDate())", pl);
        }

        public ReturnCode add(string userId, string content, string ip)
        {
            // Type "0" is stored when the caller gives none.
            return add(userId, content, ip, "0");
        }
    }
}

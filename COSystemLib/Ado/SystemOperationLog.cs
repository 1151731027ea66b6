using System;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统操作日志（System_OperationLog）
    /// </summary>
    public class SystemOperationLog
    {
        /// <summary>记一条日志</summary>
        /// <param name="userId">操作人（服务平台会员为 0）</param>
        /// <param name="summary">内容</param>
        /// <param name="ip">来源 IP</param>
        /// <param name="typeId">类别（2 服务平台登录）</param>
        public ReturnCode add(string userId, string summary, string ip, string typeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToInt64(userId));
            pl.addParameter("@Summary", summary ?? string.Empty);
            pl.addParameter("@IP", ip ?? string.Empty);
            pl.addParameter("@TypeID", PublicFuction.CNullToInt(typeId));
            return DataSource.Execute("Insert Into System_OperationLog(UserID,Content,Summary,IP,TypeID,OperatorDate,CreateTime) Values(@UserID,@Summary,@Summary,@IP,@TypeID,GETDATE(),GETDATE())", pl);
        }

        public ReturnCode add(string userId, string summary, string ip)
        {
            return add(userId, summary, ip, "0");
        }
    }
}

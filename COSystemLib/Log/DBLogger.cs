/*
 * Defines the logging contract and a logger that writes each entry as one System_Log row. Each row
 * holds a type (Exception, Message or Debug), the current user id and the database time.
 * ServiceLogger adds nothing, so service code logs in exactly the same way.
 */
using System;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib.Log
{
    /// <summary>
    /// 日志接口
    /// </summary>
    public interface ILogger
    {
        void LogException(string message, Exception ex);
        void LogMessage(string message);
        void LogDebugTime(string message);
    }

    /// <summary>
    /// 日志记录器基类
    /// </summary>
    public abstract class Logger : ILogger
    {
        public abstract void LogException(string message, Exception ex);
        public abstract void LogMessage(string message);
        public abstract void LogDebugTime(string message);
    }

    /// <summary>
    /// 写入数据库（System_Log）的日志
    /// </summary>
    public class DBLogger : Logger
    {
        public override void LogException(string message, Exception ex)
        {
            // A null exception still writes a row, with an empty detail. ToString keeps the stack
            // trace and any inner exceptions.
            Write("Exception", message, ex == null ? string.Empty : ex.ToString());
        }

        public override void LogMessage(string message)
        {
            Write("Message", message, string.Empty);
        }

        /// <summary>调试日志，带写入时刻（毫秒）</summary>
        public override void LogDebugTime(string message)
        {
            // The millisecond stamp comes from the web server clock, while CreateTime comes from
            // the database's GetDate, so both times are recorded.
            Write("Debug", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message, string.Empty);
        }

        private static void Write(string type, string message, string detail)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@LogType", type);
            pl.addParameter("@Message", message ?? string.Empty);
            pl.addParameter("@Detail", detail);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The returned code is discarded, so a failed insert is silent and never throws to the
            // caller.
            DataSource.Execute("Insert Into System_Log(LogType,Message,Detail,UserID,CreateTime) Values(@LogType,@Message,@Detail,@UserID,GetDate())", pl);
        }
    }

    /// <summary>
    /// 服务（上传接口等）的日志，同样写入数据库日志
    /// </summary>
    public class ServiceLogger : DBLogger
    {
    }
}

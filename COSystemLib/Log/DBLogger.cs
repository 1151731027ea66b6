using System;
using COSystemLib.Base;

namespace COSystemLib.Log
{
    /// <summary>日志接口</summary>
    public interface ILogger
    {
        void LogException(string title, Exception ex);
        void LogMessage(string title, string message);
    }

    /// <summary>日志记录器基类</summary>
    public abstract class Logger : ILogger
    {
        public abstract void LogException(string title, Exception ex);
        public abstract void LogMessage(string title, string message);
    }

    /// <summary>
    /// 写入数据库的日志（System_Log）
    /// </summary>
    public class DBLogger : Logger
    {
        public override void LogException(string title, Exception ex)
        {
            Write(title, ex == null ? string.Empty : ex.ToString(), 2);
        }

        public override void LogMessage(string title, string message)
        {
            Write(title, message, 1);
        }

        private static void Write(string title, string content, int level)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Title", title);
            pl.addParameter("@Content", content);
            pl.addParameter("@LogLevel", level);
            DataSource.Execute("Insert Into System_Log(Title,Content,LogLevel,LogDate) Values(@Title,@Content,@LogLevel,getdate())", pl);
        }
    }
}

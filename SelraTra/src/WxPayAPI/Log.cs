/*
 * Static wrappers that pass payment messages to the shared log4net logger named WxPay at Debug,
 * Info or Error level, each prefixed with the caller's class name and a colon.
 */
namespace WxPayAPI
{
    /// <summary>支付日志，写入站点的 log4net 日志</summary>
    public class Log
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("WxPay");

        public static void Debug(string className, string content)
        {
            logger.Debug(className + ": " + content);
        }

        public static void Info(string className, string content)
        {
            logger.Info(className + ": " + content);
        }

        public static void Error(string className, string content)
        {
            logger.Error(className + ": " + content);
        }
    }
}

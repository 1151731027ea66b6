/*
 * Carries the outcome of a data operation as a numeric code, a short summary and an extra message.
 * The implicit bool conversion lets callers test a result directly in an if.
 */
using System;

namespace COSystemLib.Base
{
    /// <summary>
    /// 操作返回结果：Code 大于 0 为成功，小于等于 0 为失败；Summary 为提示，Message 为附加信息。
    /// </summary>
    [Serializable]
    public class ReturnCode
    {
        /// <summary>成功时的返回码</summary>
        public const int Success = 100;

        public int Code { get; set; }
        public string Summary { get; set; }
        public string Message { get; set; }
        /// <summary>结果的类别（由产生结果的操作给出）</summary>
        public string Type { get; set; }

        public ReturnCode()
        {
            Code = 0;
            Summary = string.Empty;
            Message = string.Empty;
        }

        /// <summary>作为真假值使用时：成功（Code 大于 0）为 true</summary>
        public static implicit operator bool(ReturnCode rc)
        {
            // A null result converts to false, so callers need no separate null check. For
            // example, Code 100 gives true, while 0 or -1 gives false.
            return rc != null && rc.Code > 0;
        }

        public ReturnCode(int code, string summary)
        {
            Code = code;
            Summary = summary;
            Message = string.Empty;
        }
    }
}

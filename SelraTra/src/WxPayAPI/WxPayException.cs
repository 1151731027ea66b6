/*
 * Raised by the payment code for failed checks and failed calls, carrying only a message.
 */
using System;

namespace WxPayAPI
{
    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg)
        {
        }
    }
}

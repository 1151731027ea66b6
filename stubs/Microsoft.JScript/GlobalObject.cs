// Stand-in for Microsoft.JScript.GlobalObject (JScript .NET runtime, absent from Mono):
// escape/unescape with the semantics of JavaScript's global escape() and unescape().
using System;
using System.Globalization;
using System.Text;

namespace Microsoft.JScript
{
    public class GlobalObject
    {
        // Characters that escape() leaves as they are: A-Z a-z 0-9 @ * _ + - . /
        private static bool IsUnescaped(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')
                || c == '@' || c == '*' || c == '_' || c == '+' || c == '-' || c == '.' || c == '/';
        }

        /// <summary>JavaScript escape(): %XX for code units up to 0xFF, %uXXXX above.</summary>
        public static string escape(object @string)
        {
            string s = ToJsString(@string);
            StringBuilder sb = new StringBuilder(s.Length * 2);
            foreach (char c in s)
            {
                if (IsUnescaped(c))
                    sb.Append(c);
                else if (c <= 0xFF)
                    sb.Append('%').Append(((int)c).ToString("X2"));
                else
                    sb.Append("%u").Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>JavaScript unescape(): decodes %XX and %uXXXX; any other '%' stays as it is.</summary>
        public static string unescape(object @string)
        {
            string s = ToJsString(@string);
            StringBuilder sb = new StringBuilder(s.Length);
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '%')
                {
                    int code;
                    if (i + 6 <= s.Length && s[i + 1] == 'u' && IsHex(s, i + 2, 4, out code))
                    {
                        sb.Append((char)code);
                        i += 6;
                        continue;
                    }
                    if (i + 3 <= s.Length && IsHex(s, i + 1, 2, out code))
                    {
                        sb.Append((char)code);
                        i += 3;
                        continue;
                    }
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        private static bool IsHex(string s, int start, int length, out int value)
        {
            return int.TryParse(s.Substring(start, length), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
        }

        // JavaScript's ToString of the argument: undefined/null as the script would print them.
        private static string ToJsString(object value)
        {
            if (value == null) return "undefined";
            if (value is DBNull) return "null";
            if (value is bool) return (bool)value ? "true" : "false";
            IFormattable f = value as IFormattable;
            if (f != null) return f.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}

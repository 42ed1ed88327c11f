using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// Java 毫秒时间与列表拼接的扩展方法
    /// </summary>
    public static class Extensions
    {
        private static readonly DateTime JavaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Java 毫秒时间（UTC 1970-01-01 起）转本地时间
        /// </summary>
        public static DateTime ConvertFromJavaLong(this long milliseconds)
        {
            return JavaEpoch.AddMilliseconds(milliseconds).ToLocalTime();
        }

        /// <summary>
        /// 时间转 Java 毫秒时间
        /// </summary>
        public static long ConvertToJavaLong(this DateTime time)
        {
            return (long)(time.ToUniversalTime() - JavaEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// 用分隔符连接，如 {"1","2"} 和 ',' 得到 "1,2"
        /// </summary>
        public static string ConcatWithChar(this List<string> items, char separator)
        {
            return string.Join(separator.ToString(), items);
        }
    }
}

using System;
using System.Text;

namespace Model
{
    /// <summary>
    /// Base64转化
    /// </summary>
    public static class Base64Utility
    {
        /// <summary>
        /// UTF8编码的字符串转Base64编码的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetBase64String(string str)
        {
            // A null str throws. The text is encoded as UTF-8 before conversion.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// Base64编码的字符串转UTF8编码的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FromBase64String(string str)
        {
            // Throws FormatException when str is not valid Base64. Bytes that are not valid UTF-8
            // become U+FFFD instead of throwing.
            return Encoding.UTF8.GetString(Convert.FromBase64String(str));
        }

        /// <summary>
        /// Base64编码字符串的扩展方法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToBase64(this string str)
        {
            // Same conversion as GetBase64String, usable as an extension on string.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// Base64编码字符串解码的扩展方法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FromBase64(this string str)
        {
            // Same as FromBase64String, with the same exceptions.
            return Encoding.UTF8.GetString(Convert.FromBase64String(str));
        }
    }
}

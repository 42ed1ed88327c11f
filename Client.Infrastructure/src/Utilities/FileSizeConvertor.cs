/*
 * Turns a byte count into text with two decimals and a unit, choosing the unit as the floor of the
 * base-1024 logarithm of the size; the string overload parses first and returns 未知 for text that
 * is not an int, and both overloads log and return 未知 if formatting throws.
 */
using System;
using PublishLogger;

namespace Client.Infrastructure.Utilities
{
    /// <summary>
    /// 文件大小转换器
    /// </summary>
    public static class FileSizeConvertor
    {
        /// <summary>
        /// bytes->可读性的字符串 只针对int类型范围
        /// </summary>
        public static string ReadablizeBytes(string str)
        {
            // Zero is handled first because Math.Log(0) is negative infinity and would give no
            // usable unit index.
            if (str == "0")
            {
                return "0bytes";
            }
            else
            {
                int size;
                // Text that is not numeric, lies outside the int range or is null fails TryParse
                // and yields 未知 without any log entry.
                if (int.TryParse(str, out size))
                {
                    try
                    {
                        string[] sizes = { "bytes", "kb", "MB", "GB", "TB", "PB" };
                        // Example: 1536 gives log1024 of about 1.06, floor 1, so 1536 / 1024 = 1.5
                        // is shown as 1.50kb; 500 gives index 0 and 500.00bytes.
                        double unitIndex = Math.Floor(Math.Log(size) / Math.Log(1024));
                        return string.Format("{0:F2}{1}", (size / Math.Pow(1024, Math.Floor(unitIndex))), sizes[(int)unitIndex]);
                    }
                    catch (Exception ex)
                    {
                        LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.Utilities.FileSizeConvertor.ReadablizeBytes__________" + ex.Message.ToString());
                        return "未知";
                    }
                }
                else
                {
                    return "未知";
                }
            }
        }

        /// <summary>
        /// bytes->可读性的字符串 只针对int类型范围
        /// </summary>
        public static string ReadablizeBytes(int size)
        {
            // Same rule as the string overload, without the parsing step.
            if (size == 0)
            {
                return "0bytes";
            }

            try
            {
                string[] sizes = { "bytes", "kb", "MB", "GB", "TB", "PB" };
                double unitIndex = Math.Floor(Math.Log(size) / Math.Log(1024));
                return string.Format("{0:F2}{1}", (size / Math.Pow(1024, Math.Floor(unitIndex))), sizes[(int)unitIndex]);
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.Utilities.FileSizeConvertor.ReadablizeBytes__________" + ex.Message.ToString());
                return "未知";
            }
        }
    }
}

using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// 文件扩展名与 MIME 类型的对照
    /// </summary>
    public static class FileTypeDict
    {
        public static readonly Dictionary<string, string> ExtMimeDict = new Dictionary<string, string>
        {
            { "xps", "application/vnd.ms-xpsdocument" },
            { "doc", "application/msword" },
            { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "ppt", "application/vnd.ms-powerpoint" },
            { "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "xls", "application/vnd.ms-excel" },
            { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "pdf", "application/pdf" },
            { "png", "image/png" },
            { "jpg", "image/jpeg" },
            { "swf", "application/x-shockwave-flash" },
            { "wmv", "video/x-ms-wmv" },
            { "wma", "audio/x-ms-wma" }
        };

        /// <summary>
        /// 课件中要先下载到本地才能呈现的类型
        /// </summary>
        public static readonly List<string> DownloadForPreviewList = new List<string> { "xps", "png", "jpg", "swf" };
    }
}

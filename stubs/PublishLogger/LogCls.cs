// Stand-in for PublishLogger.LogCls, the small file logger the client parts call as
// LogCls.WriteLog(LogCls.LogPath, message). Written from its callers.
using System;
using System.IO;

namespace PublishLogger
{
    public static class LogCls
    {
        private static readonly object Sync = new object();

        /// <summary>
        /// The log file the parts write to: Client.log in a "MoocClient" folder under the user's
        /// local application data, or under the temp folder when that is not available.
        /// </summary>
        public static string LogPath { get; set; } = DefaultLogPath();

        /// <summary>
        /// Appends "yyyy-MM-dd HH:mm:ss.fff message" as one line to the file at path, creating its
        /// folder. Thread-safe; never throws (a failing log must not break the app).
        /// </summary>
        public static void WriteLog(string path, string message)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = LogPath;
                }

                var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + (message ?? string.Empty)
                           + Environment.NewLine;
                lock (Sync)
                {
                    var folder = Path.GetDirectoryName(Path.GetFullPath(path));
                    if (!string.IsNullOrEmpty(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    File.AppendAllText(path, line);
                }
            }
            catch
            {
                // Logging must never break the caller.
            }
        }

        private static string DefaultLogPath()
        {
            string root = null;
            try
            {
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(root))
            {
                root = Path.GetTempPath();
            }

            return Path.Combine(Path.Combine(root, "MoocClient"), "Client.log");
        }
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace GarriTra.Util
{
    /// <summary>
    /// 日志帮助类
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// Log file name, in the program folder.
        /// </summary>
        private const string logFileName = "GarriTra.log";

        /// <summary>
        /// Serialises the appends, so lines from several threads never interleave or collide on
        /// the file.
        /// </summary>
        private static readonly object logLock = new object();

        /// <summary>
        /// UTF-8 without a byte order mark, so the Chinese messages stay readable.
        /// </summary>
        private static readonly Encoding logEncoding = new UTF8Encoding(false);

        /// <summary>
        /// 写日志：追加一行带时间戳的文本。Never throws: a line that cannot be written is dropped.
        /// </summary>
        /// <param name="message"></param>
        public static void Log(string message)
        {
            try
            {
                var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}",
                    DateTime.Now, Thread.CurrentThread.ManagedThreadId, message, Environment.NewLine);
                var logFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, logFileName);

                lock (logLock)
                {
                    File.AppendAllText(logFilePath, line, logEncoding);
                }
            }
            catch
            {
                // Logging must never break the caller (most calls sit in catch blocks).
            }
        }
    }
}

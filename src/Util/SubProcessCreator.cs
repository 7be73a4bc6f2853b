using System;
using System.Diagnostics;
using System.IO;

namespace GarriTra.Util
{
    /// <summary>
    /// 子进程创建
    /// </summary>
    public class SubProcessCreator
    {
        /// <summary>
        /// 启动程序。commandLine holds the arguments only (the callers pass them with a leading
        /// space, e.g. " pid=1 vid=2"); the program path is put in front of them. Returns true when
        /// the process was started.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="commandLine"></param>
        /// <returns></returns>
        public static bool CreateProcess(string path, string commandLine)
        {
            try
            {
                var startInfo = new ProcessStartInfo(path, commandLine ?? string.Empty)
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(path) ?? string.Empty
                };

                using (var process = Process.Start(startInfo))
                {
                    return process != null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[SubProcessCreator] [CreateProcess] 启动进程异常：path = {path}, commandLine = {commandLine}, ex = {ex.Message}");
                return false;
            }
        }
    }
}

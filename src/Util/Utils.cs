using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;

namespace GarriTra.Util
{
    /// <summary>
    /// 通用工具类
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// 主程序文件名，位于程序目录
        /// </summary>
        private const string legionZoneFileName = "LegionZone.exe";

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetProcessWorkingSetSize(IntPtr hProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);

        /// <summary>
        /// 获取程序所在目录，以路径分隔符结尾（调用方直接拼接 localhtml\index.html）。
        /// </summary>
        /// <returns></returns>
        public static string GetBasePath()
        {
            var basePath = AppDomain.CurrentDomain.BaseDirectory ?? string.Empty;
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            return basePath;
        }

        /// <summary>
        /// 延时执行：after millisecond ms, runs action once on the UI dispatcher. Safe to call from
        /// any thread.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="millisecond"></param>
        public static void DelayWork(Action action, int millisecond)
        {
            Task.Delay(millisecond).ContinueWith(t => Application.Current?.Dispatcher.BeginInvoke(action));
        }

        /// <summary>
        /// 清理托盘进程内存：trims this process's working set (SetProcessWorkingSetSize(-1, -1)).
        /// </summary>
        public static void CleanTrayMemory()
        {
            try
            {
                using (var process = Process.GetCurrentProcess())
                {
                    SetProcessWorkingSetSize(process.Handle, new IntPtr(-1), new IntPtr(-1));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[Utils] [CleanTrayMemory] 清理内存异常：ex = {ex.Message}");
            }
        }

        /// <summary>
        /// 获取文本显示宽度：each char outside ASCII (above 127) counts 2, others 1; null counts 0.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static int GetTextLength(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            int length = 0;
            foreach (var c in text)
            {
                length += c > 127 ? 2 : 1;
            }
            return length;
        }

        /// <summary>
        /// 是否支持 AI 游戏监控：asks the core plug-in ("IsSupportAIGameMonitor", {"useNPC":1|0})
        /// and reads {"ret": n}; n &gt; 0 means supported. A failed call or an unreadable reply
        /// gives false.
        /// </summary>
        /// <param name="useNPC">true for the NPC recognition (cs2), false for text recognition</param>
        /// <returns></returns>
        public static bool IsSupportAIGameMonitor(bool useNPC)
        {
            string outStr = string.Empty;
            try
            {
                var param = "{\"useNPC\":" + (useNPC ? "1" : "0") + "}";
                if (PluginDll.Instance.InvokePlugin("IsSupportAIGameMonitor", param, ref outStr))
                {
                    JsonElement doc = (JsonElement)JsonSerializer.Deserialize(outStr, typeof(JsonElement));
                    JsonElement ret = doc.GetProperty("ret");
                    return ret.GetInt32() > 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[Utils] [IsSupportAIGameMonitor] 查询异常：useNPC = {useNPC}, outStr = {outStr}, ex = {ex.Message}");
            }
            return false;
        }

        /// <summary>
        /// 气泡启动主程序：starts LegionZone.exe in the program folder with parameters
        /// (" --url=… --from=…"), only after its signature verifies.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="checkSignature">Every caller passes true. The signature is checked whatever
        /// its value: nothing is started without a valid signature.</param>
        public static void OpenLegionZoneByBallons(string parameters, bool checkSignature)
        {
            try
            {
                var legionZoneFilePath = Path.Combine(GetBasePath(), legionZoneFileName);

                if (!VerifySignature.Verify(legionZoneFilePath))
                {
                    LogHelper.Log($"[Utils] [OpenLegionZoneByBallons] 验证签名失败，终止调用：path = {legionZoneFilePath}");
                    return;
                }

                LogHelper.Log($"[Utils] [OpenLegionZoneByBallons] 启动主程序：path = {legionZoneFilePath}, parameters = {parameters}");
                if (!SubProcessCreator.CreateProcess(legionZoneFilePath, parameters))
                {
                    LogHelper.Log($"[Utils] [OpenLegionZoneByBallons] 启动主程序失败：path = {legionZoneFilePath}");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[Utils] [OpenLegionZoneByBallons] 启动主程序异常：ex = {ex.Message}");
            }
        }
    }
}

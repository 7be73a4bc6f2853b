/*
 * Wraps the core PluginDll.dll next to the application. The constructor checks that the file
 * exists and is signed, and every native entry point is guarded by that result; because DllImport
 * loads the library on first call, no import is reached unless the check passed.
 * PluginNotify_Callback raises the memory-clean and mode-changed events itself and forwards each
 * other known category to PluginNotifyEvent. InvokePlugin is the one path for method calls and is
 * used by GetProcessIsRunning, CleanMemory and HandleDownloadExitEvent.
 */
using GarriTra.Model;
using GarriTra.Util;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace GarriTra
{
    /// <summary>
    /// Raised for GameModeChanged with the new mode and the party that caused it.
    /// </summary>
    public delegate void GameModeChangedDelegate(object sender, GameMode newMode, ChangeModeSenderType senderType);

    /// <summary>
    /// 核心插件 PluginDll.dll 交互
    /// </summary>
    public class PluginDll
    {
        #region dll 操作
        /// <summary>
        /// Used both as the DllImport library name and as the file name checked by the constructor.
        /// </summary>
        const string dllFileName = "PluginDll.dll";

        /// <summary>
        /// Set only after the file exists and its signature verifies. Nothing native is called
        /// unless this is true.
        /// </summary>
        bool dllIsExistsAndSignatureValid = false;

        [DllImport(dllFileName, EntryPoint = "SetNotifyFunc", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetNotifyFunc(PluginNotifyCallback pluginNotifyCallback);

        /// <summary>
        /// The dll writes its reply into ret_data. ret_buf_len is passed by reference carrying the
        /// buffer size.
        /// </summary>
        [DllImport(dllFileName, EntryPoint = "LZPluginMethodCall", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int LZPluginMethodCall([MarshalAs(UnmanagedType.LPWStr)] string method, [MarshalAs(UnmanagedType.LPWStr)] string in_param, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder ret_data, ref int ret_buf_len);

        [DllImport(dllFileName, EntryPoint = "LZPluginUnInit", CallingConvention = CallingConvention.Cdecl)]
        private static extern int LZPluginUnInit(PluginNotifyCallback pluginNotifyCallback);
        #endregion

        /// <summary>
        /// Created lazily by Instance, so the signature check runs once.
        /// </summary>
        private static PluginDll instance;

        /// <summary>
        /// Kept in a field so the delegate handed to native code is not collected.
        /// </summary>
        private PluginNotifyCallback pluginNotifyCallback;

        /// <summary>
        /// 内存清理完成
        /// </summary>
        public event EventHandler<GameCleanMemoryCompletedReceivedData> GameCleanMemoryCompletedEvent;

        /// <summary>
        /// 性能模式切换
        /// </summary>
        public event GameModeChangedDelegate GameModeChangedEvent;

        /// <summary>
        /// 其余通知，交给启动程序分发
        /// </summary>
        public event Action<PluginNotifyCategory, string> PluginNotifyEvent;

        private PluginDll()
        {
            try
            {
                var dllFileFullPath = Path.Combine(Utils.GetBasePath(), dllFileName);
                // A missing file short-circuits, so Verify runs only on a file that exists. If
                // anything throws, the flag stays false and the dll is never called.
                dllIsExistsAndSignatureValid = File.Exists(dllFileFullPath) && VerifySignature.Verify(dllFileFullPath);
                if (!dllIsExistsAndSignatureValid)
                {
                    LogHelper.Log($"[PluginDll] 文件不存在或签名无效：dll_file_name = {dllFileFullPath}");
                }
            }
            catch (Exception e)
            {
                LogHelper.Log($"[PluginDll] 构造 PluginDll 异常：" + e.Message);
            }
        }

        public static PluginDll Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PluginDll();
                }

                return instance;
            }
        }

        /// <summary>
        /// 注册回调函数
        /// </summary>
        public void RegisterNotifyCallback()
        {
            // When the check failed, no native callback is registered.
            if (dllIsExistsAndSignatureValid)
            {
                try
                {
                    // The same instance is later passed to LZPluginUnInit.
                    pluginNotifyCallback = new PluginNotifyCallback(PluginNotify_Callback);
                    LogHelper.Log($"[PluginDll] [RegisterNotifyCallback] result = {SetNotifyFunc(pluginNotifyCallback)}");
                }
                catch (Exception ex)
                {
                    LogHelper.Log("[PluginDll] [RegisterNotifyCallback] 注册 PluginDll.dll 回调异常：" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 调用插件方法，成功时 result 为返回的 JSON
        /// </summary>
        public bool InvokePlugin(string method, string param, ref string result)
        {
            // Returns false without touching result when the dll was not verified.
            if (!dllIsExistsAndSignatureValid)
            {
                return false;
            }

            try
            {
                // Reply buffer of 4096 characters. Only a zero return from the dll counts as
                // success, and only then does result receive the buffer text. On any failure,
                // result keeps the value the caller passed in.
                int len = 4096;
                var retData = new StringBuilder(len);
                if (LZPluginMethodCall(method, param, retData, ref len) == 0)
                {
                    result = retData.ToString();
                    return true;
                }
                LogHelper.Log($"[PluginDll] [InvokePlugin] 失败：method = {method}");
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[PluginDll] [InvokePlugin] 异常：method = {method}, ex = {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// 进程是否在运行，插件返回 {"ret": n}，n &gt; 0 为运行中
        /// </summary>
        public bool GetProcessIsRunning(string exePath)
        {
            string outStr = string.Empty;
            try
            {
                if (InvokePlugin("GetProcessIsRunning", JsonHelper.ObjectToString(new { path = exePath }), ref outStr))
                {
                    // The reply must be JSON with an integer ret. {"ret": 1} gives true and
                    // {"ret": 0} gives false. A missing ret or bad JSON throws, is logged, and the
                    // method returns false.
                    return JsonDocument.Parse(outStr).RootElement.GetProperty("ret").GetInt32() > 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("[PluginDll] [GetProcessIsRunning] 异常：" + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// 清理内存，完成后插件通知 GameCleanMemoryCompleted
        /// </summary>
        public void CleanMemory()
        {
            string outStr = string.Empty;
            // The reply is ignored. Completion arrives later through the callback as
            // GameCleanMemoryCompleted, which raises GameCleanMemoryCompletedEvent.
            InvokePlugin("CleanMemory", "", ref outStr);
        }

        /// <summary>
        /// 下载中退出：true 退出，false 继续下载
        /// </summary>
        public void HandleDownloadExitEvent(bool isExit)
        {
            string outStr = string.Empty;
            // Sends exit set to 1 to quit or 0 to keep downloading; the reply is ignored.
            InvokePlugin("HandleDownloadExitEvent", JsonHelper.ObjectToString(new { exit = isExit ? 1 : 0 }), ref outStr);
        }

        /// <summary>
        /// 反初始化dll
        /// </summary>
        public void UnInitDll()
        {
            if (dllIsExistsAndSignatureValid)
            {
                try
                {
                    // Passes the same delegate that RegisterNotifyCallback stored.
                    LogHelper.Log($"[UnInitDll] PluginDll result = {LZPluginUnInit(pluginNotifyCallback)}");
                }
                catch (Exception ex)
                {
                    LogHelper.Log("[PluginDll] [UnInitDll] 异常：" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 插件通知回调。分类为 PluginNotifyCategory 的名称，未知分类与解析失败的数据被丢弃。
        /// </summary>
        internal void PluginNotify_Callback(string pszCategory, string pszInputJson)
        {
            try
            {
                // Logged before parsing, so dropped notifications still appear in the log.
                LogHelper.Log("[PluginDll] [PluginNotify_Callback] pszCategory = " + pszCategory + ", pszInputJson = " + pszInputJson);
                // Unknown category names end here without raising anything.
                if (!Enum.TryParse(pszCategory, out PluginNotifyCategory category))
                {
                    return;
                }

                switch (category)
                {
                    // These two categories are consumed here and never reach PluginNotifyEvent. A
                    // payload that parses to null is dropped.
                    case PluginNotifyCategory.GameCleanMemoryCompleted:
                        var cleanData = JsonHelper.StringToObject<GameCleanMemoryCompletedReceivedData>(pszInputJson);
                        if (cleanData != null)
                        {
                            GameCleanMemoryCompletedEvent?.Invoke(this, cleanData);
                        }
                        break;
                    case PluginNotifyCategory.GameModeChanged:
                        var modeData = JsonHelper.StringToObject<GameModeChangedReceivedData>(pszInputJson);
                        if (modeData != null)
                        {
                            // The parsed SmartFanMode value fills the new-mode argument, and
                            // Executor becomes the sender type.
                            GameModeChangedEvent?.Invoke(this, modeData.SmartFanMode, modeData.Executor);
                        }
                        break;
                    default:
                        // Every other known category goes to App, which queues it to the UI
                        // thread.
                        PluginNotifyEvent?.Invoke(category, pszInputJson);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing or from subscribers are caught here, so none propagate
                // back into the native caller.
                LogHelper.Log("[PluginDll] [PluginNotify_Callback] ex = " + ex.Message);
            }
        }
    }
}

/*
 * Loads each signed dll from the trayplugin folder next to the application and keeps its module
 * handle and callback, keyed by file name. LoadPlugins registers one callback per plugin that tags
 * each notification with that plugin's name. PluginNotify_Callback turns the category text into an
 * enum and raises PluginEventDelegate. CallSpecialMethod, Execute and UnInitDlls all go through
 * GetFunction, so they do nothing for a name that was never loaded.
 */
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace GarriTra.Plugin
{
    public delegate void PluginEventHandler(string pluginName, PluginNotifyCategory category, string jsonData);

    /// <summary>
    /// trayplugin 目录下已签名的插件 dll，按文件名（如 PluginProxyLZSpeeding）区分
    /// </summary>
    public class PluginDlls
    {
        #region dll 操作
        /// <summary>
        /// Export signatures looked up at run time with GetProcAddress; all of them use the cdecl
        /// convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SetNotifyFunc(PluginNotifyCallback pluginNotifyCallback);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int LZPluginUnInit(PluginNotifyCallback pluginNotifyCallback);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int LZPluginCallSpecialMethod([MarshalAs(UnmanagedType.LPWStr)] string method, IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] string in_param);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int LZPluginExecute([MarshalAs(UnmanagedType.LPWStr)] string in_param);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);
        #endregion

        /// <summary>
        /// Combined with the base path. The file names of loaded plugins, not their paths, become
        /// the dictionary keys.
        /// </summary>
        const string pluginFolder = "trayplugin";

        /// <summary>
        /// Created lazily on first access to Instance.
        /// </summary>
        private static PluginDlls instance;

        /// <summary>
        /// Loaded plug-ins by file name. Each keeps its callback so that the delegate handed to
        /// native code is not collected.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<IntPtr, PluginNotifyCallback>> plugins = new Dictionary<string, KeyValuePair<IntPtr, PluginNotifyCallback>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 插件通知：插件名、分类、JSON
        /// </summary>
        public event PluginEventHandler PluginEventDelegate;

        private PluginDlls()
        {
        }

        public static PluginDlls Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PluginDlls();
                }

                return instance;
            }
        }

        /// <summary>
        /// 加载 trayplugin 目录下存在且签名有效的插件，并注册回调
        /// </summary>
        public void LoadPlugins()
        {
            try
            {
                // A missing folder means no plugins, and nothing is logged.
                var folder = Path.Combine(Utils.GetBasePath(), pluginFolder);
                if (!Directory.Exists(folder))
                {
                    return;
                }

                foreach (var file in Directory.GetFiles(folder, "*.dll"))
                {
                    var pluginName = Path.GetFileNameWithoutExtension(file);
                    // Keys ignore case, so two files differing only in case load once. A file
                    // whose signature fails is skipped before LoadLibrary and is never loaded
                    // here.
                    if (plugins.ContainsKey(pluginName) || !VerifySignature.Verify(file))
                    {
                        continue;
                    }

                    // A failed load skips the file without logging.
                    var module = LoadLibrary(file);
                    if (module == IntPtr.Zero)
                    {
                        continue;
                    }

                    // The lambda captures this file's pluginName, so each plugin's notifications
                    // carry its own name. It is stored in the dictionary before native code
                    // receives it, which keeps the delegate reachable.
                    PluginNotifyCallback callback = (category, json) => PluginNotify_Callback(pluginName, category, json);
                    plugins[pluginName] = new KeyValuePair<IntPtr, PluginNotifyCallback>(module, callback);
                    // A plugin that lacks SetNotifyFunc stays loaded but receives no callback.
                    GetFunction<SetNotifyFunc>(pluginName, "SetNotifyFunc")?.Invoke(callback);
                }
            }
            catch (Exception ex)
            {
                // One exception ends the loop, so files after it are not loaded, while plugins
                // already loaded remain.
                LogHelper.Log("[PluginDlls] [LoadPlugins] 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 调用插件的特殊方法，插件未加载或调用失败时为 false
        /// </summary>
        public bool CallSpecialMethod(string pluginName, string method, IntPtr hwnd, string param)
        {
            try
            {
                var function = GetFunction<LZPluginCallSpecialMethod>(pluginName, "LZPluginCallSpecialMethod");
                // Any nonzero return counts as success. A missing plugin or export gives false
                // without calling anything.
                return function != null && function(method, hwnd, param) != 0;
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[PluginDlls] [CallSpecialMethod] 异常：plugin = {pluginName}, method = {method}, ex = {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 把 JSON 交给插件执行
        /// </summary>
        public void Execute(string pluginName, string json)
        {
            try
            {
                // The export's return value is ignored.
                GetFunction<LZPluginExecute>(pluginName, "LZPluginExecute")?.Invoke(json);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[PluginDlls] [Execute] 异常：plugin = {pluginName}, ex = {ex.Message}");
            }
        }

        /// <summary>
        /// 反初始化所有插件
        /// </summary>
        public void UnInitDlls()
        {
            foreach (var plugin in plugins)
            {
                try
                {
                    // The callback given at load is passed back. A failure in one plugin is logged
                    // and the loop moves on to the next.
                    GetFunction<LZPluginUnInit>(plugin.Key, "LZPluginUnInit")?.Invoke(plugin.Value.Value);
                }
                catch (Exception ex)
                {
                    LogHelper.Log($"[PluginDlls] [UnInitDlls] 异常：plugin = {plugin.Key}, ex = {ex.Message}");
                }
            }
        }

        /// <summary>
        /// 已加载插件导出的函数，未加载或未导出时为 null
        /// </summary>
        private T GetFunction<T>(string pluginName, string procName) where T : class
        {
            // The export is looked up on every call, not cached. A null name returns null before
            // the dictionary is touched, since Dictionary throws on a null key.
            if (pluginName == null || !plugins.TryGetValue(pluginName, out var plugin))
            {
                return null;
            }

            var address = GetProcAddress(plugin.Key, procName);
            // T must be one of the delegate types above so that the marshaled call matches the
            // export.
            return address == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(address, typeof(T)) as T;
        }

        /// <summary>
        /// 插件通知回调。分类为 PluginNotifyCategory 的名称，未知分类被丢弃。
        /// </summary>
        internal void PluginNotify_Callback(string pluginName, string pszCategory, string pszInputJson)
        {
            // Everything is logged before parsing, including notifications that are later dropped.
            LogHelper.Log($"[PluginDlls] [PluginNotify_Callback] plugin = {pluginName}, pszCategory = {pszCategory}, pszInputJson = {pszInputJson}");
            // Unknown names are dropped silently. Every known category is forwarded, and the App
            // handler decides which ones it acts on.
            if (Enum.TryParse(pszCategory, out PluginNotifyCategory category))
            {
                PluginEventDelegate?.Invoke(pluginName, category, pszInputJson);
            }
        }
    }
}

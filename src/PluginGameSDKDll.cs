/*
 * Wraps the native LZGameSDK.dll from the trayplugin folder as a lazily created singleton. The
 * constructor checks that the file exists, verifies its signature and loads it by full path. The
 * resulting flag gates the wrappers here: with an unverified library, RegisterNotifyCallback,
 * PluginMethodCall and UnInitDll do nothing. RegisterNotifyCallback hands the library a callback,
 * and each notification is parsed on a new thread into GameSDKReceivedData and raised through
 * GameSDKEvent. UnInitDll passes the same callback back to the library.
 */
using GarriTra.Model;
using GarriTra.Plugin;
using GarriTra.Util;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace GarriTra
{
    /// <summary>
    /// 插件游戏 SDK dll 交互
    /// </summary>
    public class PluginGameSDKDll
    {
        #region dll 操作
        /// <summary>
        /// dll文件名_x86
        /// </summary>
        const string dllFileName = "LZGameSDK.dll";

        /// <summary>
        /// True only when the file exists, its signature verifies and LoadLibrary succeeds.
        /// </summary>
        bool dllIsExistsAndSignatureValid = false;

        /// <summary>
        /// The callback delegate is marshalled to a native function pointer using the Cdecl
        /// convention declared here.
        /// </summary>
        [DllImport(dllFileName, EntryPoint = "SetNotifyFunc", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetNotifyFunc(PluginNotifyCallback pluginNotifyCallback);


        /// <summary>
        /// ret_data is a caller-sized buffer that the library writes into, and ret_buf_len is
        /// passed by reference so a length can come back.
        /// </summary>
        [DllImport(dllFileName, EntryPoint = "LZPluginMethodCall", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LZPluginMethodCall([MarshalAs(UnmanagedType.LPWStr)] string method, [MarshalAs(UnmanagedType.LPWStr)] string in_param, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder ret_data, ref int ret_buf_len);

        [DllImport(dllFileName, EntryPoint = "LZPluginUnInit", CallingConvention = CallingConvention.Cdecl)]
        private static extern int LZPluginUnInit(PluginNotifyCallback pluginNotifyCallback);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);
        #endregion

        #region 成员及属性

        private const string LZ_GAMSESDK_LAUNCH = "LZ_GAMSESDK_LAUNCH";

        private static PluginGameSDKDll instance;

        /// <summary>
        /// dll文件的全路径
        /// </summary>
        private string dllFileFullPath = "";

        /// <summary>
        /// Held in a field so the delegate, whose function pointer the library keeps, is not
        /// garbage collected while the library may still call it.
        /// </summary>
        private PluginNotifyCallback pluginNotifyCallback;
        #endregion


        private PluginGameSDKDll()
        {
            try
            {
                // Exceptions from building the path or from the checks are logged and leave the
                // flag false.
                dllFileFullPath = Path.Combine(Utils.GetBasePath(), "trayplugin", dllFileName);

                PluginDllIsExistsSignatureValid();
            }
            catch (Exception e)
            {
                LogHelper.Log($"[PluginGameSDKDll] 构造 PluginGameSDKDll 异常：" + e.Message);
            }
        }

        public static PluginGameSDKDll Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PluginGameSDKDll();
                }

                return instance;
            }
        }

        /// <summary>
        /// 验证各种签名
        /// </summary>
        private void PluginDllIsExistsSignatureValid()
        {
            //1. 文件是否存在
            if (File.Exists(dllFileFullPath))
            {
                //2. 验证签名
                if (VerifySignature.Verify(dllFileFullPath))
                {
                    //只有签名验证通过后，才让运行的 dll 。
                    // The verified file is loaded by its full path, so the imports above bind to
                    // this module and not to a file that the working directory points at.
                    dllIsExistsAndSignatureValid = LoadLibrary(dllFileFullPath) != IntPtr.Zero;
                }
                else
                {
                    dllIsExistsAndSignatureValid = false;
                }
            }
            else
            {
                LogHelper.Log($"[PluginDll] [RegisterNotifyCallback] 未找到 PluginDll.dll 文件：dll_file_name = {dllFileFullPath}");

                dllIsExistsAndSignatureValid = false;
            }
        }

        /// <summary>
        /// 注册进程名的回调函数。
        /// </summary>
        public void RegisterNotifyCallback()
        {
            if (dllIsExistsAndSignatureValid)
            {
                try
                {
                    // Each call creates a new delegate and replaces the earlier one in the field.
                    pluginNotifyCallback = new PluginNotifyCallback(PluginNotify_Callback);

                    LogHelper.Log("[PluginGameSDKDll] [RegisterNotifyCallback] 注册 LZGameSDK::SetNotifyFunc 开始！");

                    //注册dll回调函数。
                    if (SetNotifyFunc(pluginNotifyCallback) == 0)
                    {
                        // A return of 0 is treated as success.
                        LogHelper.Log("[PluginGameSDKDll] [RegisterNotifyCallback] 注册 LZGameSDK.dll 回调成功！");
                    }
                    else
                    {
                        LogHelper.Log("[PluginDll] [RegisterNotifyCallback] 注册 LZGameSDK.dll 回调失败！");
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Log("[PluginGameSDKDll] [RegisterNotifyCallback] 注册 LZGameSDK.dll 回调异常：" + ex.Message);
                }
            }
        }

        /// <summary>
        /// LZ SDK接口调用
        /// </summary>
        /// <param name="method"></param>
        /// <param name="in_param">参数：
        /// { 
        ///     "Method"="GetLZEvent", 
        ///     "GameType"="xxxx", 
        ///     "GameID"="xxxx", 
        ///     "PartName"="xxxx"
        /// }
        /// </param>
        /// <param name="ret_data"></param>
        /// <param name="ret_buf_len"></param>
        public void PluginMethodCall(string method, string in_param, StringBuilder ret_data, ref int ret_buf_len)
        {
            // Failures and exceptions are only logged. The caller receives no status and must
            // interpret ret_data and ret_buf_len itself. Nothing is called unless the library
            // verified.
            if (!dllIsExistsAndSignatureValid)
            {
                return;
            }

            try
            {
                if (LZPluginMethodCall(method, in_param, ret_data, ref ret_buf_len) == 0)
                {
                    LogHelper.Log("[PluginGameSDKDll] [LZPluginMethodCall] 成功！");
                }
                else
                {
                    LogHelper.Log("[PluginDll] [LZPluginMethodCall] 失败！");
                }
            }
            catch (Exception e)
            {
                LogHelper.Log("[PluginGameSDKDll] [LZPluginMethodCall]异常：" + e.Message);
            }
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
                    // Passes the same delegate that was registered earlier, or null if
                    // RegisterNotifyCallback never ran.
                    int result = LZPluginUnInit(pluginNotifyCallback);
                    LogHelper.Log(string.Format($"[UnInitDll] PluginGameSDKDll  result = {result}"));
                }
                catch (Exception ex)
                {
                    LogHelper.Log("[PluginGameSDKDll] PluginGameSDKDll 异常：" + ex.Message);
                }
            }
        }


        /// <summary>
        /// 进程名的回调函数。
        /// LZGameSDK.dll检测到游戏状态，调用此函数通知上层
        /// 形如：上层调用LZGameSDK::SetNotifyFunc()传入
        /// </summary>
        /// <param name="pszCategory">event分类键1（比如GameName、GameId）</param>
        /// <param name="pszInputJson">不同分类键下的数据</param>
        private void PluginNotify_Callback(string pszCategory, string pszInputJson)
        {
            try
            {
                LogHelper.Log("[PluginGameSDKDll] [PluginNotify_Callback] pszCategory = " + pszCategory + ", pszInputJson = " + pszInputJson);

                // The native caller's thread only logs and starts this thread; parsing and the
                // GameSDKEvent handlers run on the new thread, so handlers touching UI must
                // dispatch themselves.
                Thread thread = new Thread(() =>
                {
                    GameSDKReceivedData dInfos = JsonHelper.StringToObject<GameSDKReceivedData>(pszInputJson);
                    // JSON that parses to null is logged and raises no event.
                    if (dInfos != null)
                    {
                        GameSDKEvent?.Invoke(this, dInfos);
                    }
                    else
                    {
                        LogHelper.Log("[PluginGameSDKDll] [PluginNotify_Callback] dInfos is null");
                    }

                });
                thread.Start();
            }
            catch (Exception ex)
            {
                LogHelper.Log("[PluginGameSDKDll] [PluginNotify_Callback] ex = " + ex.Message);
            }
        }

        /// <summary>
        /// Raised from a worker thread, with this instance as the sender.
        /// </summary>
        public event GameSDKDelegate GameSDKEvent;
    }
}

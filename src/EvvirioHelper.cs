/*
 * Sends usage events to the native evvirio_x64 library and builds the periodic status report. The
 * static constructor runs once. It reads the opt-out choice from the registry and verifies the
 * library's signature, and only if that passes does it call initialize and set isValidSign.
 * TrackEvent is the single send path: it does nothing unless both isValidSign and isTrack are
 * true, and under evvirioLock it copies the parameter dictionary into unmanaged BSTR pairs for
 * trackEvent2. AutoReport gathers mode, switch and login states into five parameters, sends them
 * through TrackEvent and then clears firstStart. GetUUID and GetWarpSNHash return fixed fallback
 * strings when their lookups throw.
 */
using GarriTra.Model;
using GarriTra.Plugin;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GarriTra
{
    /// <summary>
    /// Ludp埋点助手
    /// </summary>
    class EvvirioHelper
    {
        /// <summary>
        /// Serializes every TrackEvent call, so the native tracking call and its unmanaged buffers
        /// are used by one thread at a time.
        /// </summary>
        private static readonly object evvirioLock;

        /// <summary>
        /// Ludp所需的app_tocken
        /// </summary>
        private static readonly string appToken;

        /// <summary>
        /// 用户浓度是否选择上报埋点
        /// </summary>
        private static bool isTrack;

        /// <summary>
        /// 是否启动后第一次上报
        /// </summary>
        private static bool firstStart;

        /// <summary>
        /// Ludp埋点签名校验通过
        /// </summary>
        private static bool isValidSign;

        #region Dll引入初始化
        /// <summary>
        /// Strings are marshalled as UTF-16; the proxy, log level and cache size parameters keep
        /// these defaults because the static constructor passes only the first six arguments.
        /// </summary>
        [DllImport("evvirio_x64.dll", CharSet = CharSet.Unicode)]
        private static extern int initialize(IntPtr hWnd,
            string sAppToken,
            string sAppVersionName = "",
            uint sAppVersionCode = 100,
            string sCacheDir = "",
            string sChannel = "",
            string sProxyServer = "",
            bool bCustomProxy = false,
            int iLogLevel = 2,
            uint CacheMaxSize = 0);


        /// <summary>
        /// Takes the event fields plus a count and a pointer to a contiguous array of ParamPair
        /// structures built by TrackEvent, which always passes 0 for iValue.
        /// </summary>
        [DllImport("evvirio_x64.dll", CharSet = CharSet.Unicode)]
        private static extern int trackEvent2(string sCategory,
            string sAction,
            string sLabel,
            int iValue,
            int iPairCount,
            IntPtr pPairs);


        [DllImport("evvirio_x64.dll", CharSet = CharSet.Unicode)]
        private static extern int initialize2(IntPtr hWnd,
           IntPtr config);

        /// <summary>
        /// Called only through GetUUID, which catches any exception from the call.
        /// </summary>
        [DllImport("evvirio_x64.dll", CharSet = CharSet.Unicode)]
        private static extern string getUniqeDeviceID();
        #endregion

        /// <summary>
        /// Defaults are set first, so if the signature check fails or anything throws, tracking
        /// stays disabled through isValidSign being false.
        /// </summary>
        static EvvirioHelper()
        {
            //设置Ludp的AppToken
            appToken = "YOUR_EVVIRIO_APP_TOKEN";
            isTrack = false;
            firstStart = true;
            isValidSign = false;
            try
            {
                LogHelper.Log("初始化Ludp。");
                evvirioLock = new object();
                // Tracking is on when the user has not quit the plan; the value is read only here,
                // so IsTrack reports this choice for the rest of the process.
                isTrack = !RegistryHelper.Instance.GetIsQuitUEPlan();
                // The library in the application base path must verify before it is initialized;
                // returning here leaves isValidSign false, so TrackEvent sends nothing.
                if (!VerifySignature.Verify(System.IO.Path.Combine(Utils.GetBasePath(), "evvirio_x64.dll")))
                {
                    return;
                }
                isValidSign = true;
                // Arguments bind positionally: version name, version code 100, an empty cache
                // directory, then SupplyID as the channel.
                EvvirioHelper.initialize(IntPtr.Zero, appToken, RegistryHelper.Instance.GetVersion(), 100, "", RegistryHelper.Instance.SupplyID);
            }
            catch (Exception e)
            {
                LogHelper.Log($"初始化Ludp失败：ex = {e.Message}");
            }
        }

        /// <summary>
        /// 上报上传本地埋点数据
        /// </summary>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="label"></param>
        /// <param name="dicParams"></param>
        public static void TrackEvent(string category, string action, string label, IDictionary<string, string> dicParams)
        {
            // The whole call runs under evvirioLock, and any exception is caught and logged, so
            // callers never see a failure.
            lock (evvirioLock)
            {
                try
                {
                    // Returns before any allocation when the library failed verification or the
                    // user opted out.
                    if (!isValidSign || !isTrack)
                    {
                        return;
                    }

                    List<ParamPair> lstPairs = new List<ParamPair>();

                    // A null dictionary sends the event with zero pairs.
                    if (dicParams != null)
                    {
                        foreach (var key in dicParams.Keys)
                        {
                            var bstrKey = Marshal.StringToBSTR(key);

                            // StringToBSTR returns IntPtr.Zero for a null string, so a null value
                            // drops its pair: the key's BSTR is freed and the count passed to the
                            // library stays equal to the pairs built.
                            var bstrValue = Marshal.StringToBSTR(dicParams[key]);

                            if (bstrValue == IntPtr.Zero)
                            {
                                Marshal.FreeBSTR(bstrKey);
                                LogHelper.Log($"\t[EvvirioHelper] [TrackEvent] exception,  key = " + key + ", value = " + dicParams[key]);
                                continue;
                            }
                            lstPairs.Add(new ParamPair()
                            {
                                Key = bstrKey,
                                Value = bstrValue
                            });
                            LogHelper.Log($"\t[EvvirioHelper] [TrackEvent] key = " + key + ", value = " + dicParams[key]);
                        }
                    }

                    //C#内存模型为托管内存和非托管内存，在C#中分配的内存被称为栈上分配，属于托管内存，其唯一要求声明的结构是可编组的类型，即如果结构使用了System.Runtime.InteropService.StructLayoutAttribute特性则可以将其分配到非托管内存，非托管内存属于堆内存。
                    //C调用的内存都属于非托管内存，需要自行分配，此处使用COM相关API.
                    IntPtr pBuf = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParamPair)) * lstPairs.Count);

                    // Each pair is copied into its own slot of one block: with a structure size of
                    // S, pair i starts at pBuf + S*i, so three pairs sit at offsets 0, S and 2S.
                    for (int i = 0; i < lstPairs.Count; i++)
                    {
                        //取得结构体起始位置
                        IntPtr pTemp = new IntPtr(pBuf.ToInt64() + Marshal.SizeOf(typeof(ParamPair)) * i);

                        //将lstPairs中的结构体逐个复制到非托管内存中。
                        Marshal.StructureToPtr(lstPairs[i], pTemp, true);
                    }


                    // The library receives only pointers; the block and the BSTRs it points to
                    // stay valid until this call returns and are freed right after it.
                    EvvirioHelper.trackEvent2(category, action, label, 0, lstPairs.Count, pBuf);

                    //释放内存
                    Marshal.FreeHGlobal(pBuf);
                    // Only BSTRs of pairs that were added are freed here; a skipped pair already
                    // freed its key.
                    lstPairs.ForEach(pair => { Marshal.FreeBSTR(pair.Key); Marshal.FreeBSTR(pair.Value); });

                    //添加打印埋点日志，方便测试。
                    LogHelper.Log($"[EvvirioHelper] [TrackEvent] 数据打点成功：category = {category}, action = {action}, label = {label}, param_count = {dicParams?.Count}: ");
                }
                catch (Exception e)
                {
                    LogHelper.Log($"[EvvirioHelper] [TrackEvent] 数据打点失败：error = {e.Message}, category = {category}, action = {action}");
                }
            }
        }


        /// <summary>
        /// 定时任务执行自动上报埋点
        /// </summary>
        public static void AutoReport()
        {
            LogHelper.Log("[EvvirioHelper] [AutoReport]开始定时自动上报数据。");
            var perAppActionKey = "perforlenov";
            var perAppActionValue = "";
            // Maps the current mode to a code, e.g. Beast gives "3" and any unlisted value "0";
            // CurrentGameMode itself yields Balance, so "2", when its plugin query fails.
            switch (GlobalCurrentStatus.CurrentGameMode)
            {
                case GameMode.Quiet:
                    perAppActionValue = "1";
                    break;
                case GameMode.Balance:
                    perAppActionValue = "2";
                    break;
                case GameMode.Beast:
                    perAppActionValue = "3";
                    break;
                case GameMode.Customize:
                    perAppActionValue = "4";
                    break;
                case GameMode.Extreme:
                    perAppActionValue = "224";  // 224 为T3性能模式值
                    break;
                default:
                    perAppActionValue = "0";
                    break;
            }

            //"categoryName": "perforlenov"--性能优化
            //"eventId": "settingStartStatus"--智能模式（开机启动status-0:关 1-开）
            //"eventId": "gameAssistantStatus"--系统游戏助手（性能优化controlbtnstatus-游戏 优化监控 误触防护）
            ReportAutotData actionValueData = new ReportAutotData();
            // The mode code is not sent as its own parameter; it is serialized together with the
            // login status into the JSON value for the perforlenov key.
            actionValueData.performanceModeStatus = perAppActionValue;

            bool bAvailable = false;
            try
            {
                // Login status is "1" when the plugin reports logged in, "0" otherwise, and "2" if
                // the call throws.
                bAvailable = PluginDlls.Instance.CallSpecialMethod("PluginProxyLZSpeeding", "GetLoginStatus", IntPtr.Zero, "");
                actionValueData.status = bAvailable ? "1" : "0";

            }
            catch (Exception e)
            {
                LogHelper.Log($"[EvvirioHelper] [AutoReport] GetLoginStatus is error");
                actionValueData.status = "2";
            }

            var perAppActionValue_v2 = JsonHelper.ObjectToString(actionValueData);
            var eventIdKey = "settingStartStatus";
            var eventIdValue = RegistryHelper.Instance.GetIsGarriTraAutoRun() ? "1" : "0";
            var eventIdKey1 = "gameAssistantStatus";

            //性能,游戏,优化监控,误触,性能优化状态
            string eventIdValOptimize = RegistryHelper.Instance.GetIsPerformOCMode() ? "1" : "0";

            // The optimize entry joins two digits, the OC mode switch and ML support, so OC on
            // without ML support gives "1-0".
            if (GlobalCurrentStatus.IsMLSupport == true)
            {
                eventIdValOptimize = eventIdValOptimize + "-1";
            }
            else
            {
                eventIdValOptimize = eventIdValOptimize + "-0";
            }

            string eventIdValGameModel = RegistryHelper.Instance.GetIsGamingBoost() ? "1" : "0";
            string eventIdValPortMonitor = RegistryHelper.Instance.GetIsPerformMonitor() ? "1" : "0";
            string eventIdValMistouch = RegistryHelper.Instance.GetIsMisTouch() ? "1" : "0";

            // Example: OC on, ML supported, gaming boost off, monitor on and mistouch off give
            // "[1-1,0,1,0]".
            var eventIdValue1 = $"[{eventIdValOptimize},{eventIdValGameModel},{eventIdValPortMonitor},{eventIdValMistouch}]";

            //启动后第一次勾选上报
            var eventIdKey2 = "firstStart";
            // Only the first AutoReport after start sends "1"; firstStart is cleared once
            // TrackEvent returns, even when TrackEvent sent nothing because tracking is disabled.
            var eventIdValue2 = firstStart ? "1" : "0";

            //电脑管家游戏助手老开关
            var eventIdKey3 = "gameAssMasterSwitchStatus";
            // Reports "1" only when the registry value is exactly 1.
            var eventIdValue3 = RegistryHelper.Instance.GetRegistryIntDataForKey("GameAssistSwitch") == 1 ? "1" : "0";


            // The five keys are distinct constants, so Dictionary.Add cannot throw for a duplicate
            // key here.
            var dicParams = new Dictionary<string, string>();
            dicParams.Add(perAppActionKey, perAppActionValue_v2);
            dicParams.Add(eventIdKey, eventIdValue);
            dicParams.Add(eventIdKey1, eventIdValue1);
            dicParams.Add(eventIdKey2, eventIdValue2);
            dicParams.Add(eventIdKey3, eventIdValue3);
            TrackEvent("LZ_appActive", "LZ_palletActive", "", dicParams);
            firstStart = false;
            LogHelper.Log("[EvvirioHelper] [AutoReport]定时自动上报数据结束。");

        }

        /// <summary>
        /// 用户行为是否上报埋点
        /// </summary>
        public static bool IsTrack => EvvirioHelper.isTrack;

        public static bool FirstStart => EvvirioHelper.firstStart;

        /// <summary>
        /// 获取UUID，启用异常处理
        /// </summary>
        /// <returns></returns>
        public static string GetUUID()
        {
            // Fallback returned when the native call throws, for example when the library cannot
            // be loaded.
            string uud = "10000";
            try
            {
                uud = getUniqeDeviceID();
            }
            catch (Exception e)
            {
                LogHelper.Log($"[EvvirioHelper] [GetUUID] 失败：error = {e.Message}, ");
            }
            return uud;
        }

        /// <summary>
        /// 枪号加密
        /// </summary>
        /// <returns></returns>
        public static string GetWarpSNHash()
        {
            // Fallback returned when the registry lookup throws.
            string sn = "10001";
            try
            {
                sn = RegistryHelper.Instance.GetRegistryDeviceSNHash();
            }
            catch (Exception e)
            {
                LogHelper.Log($"[EvvirioHelper] [GetWarpSNHash] 失败：error = {e.Message}, ");
            }
            return sn;
        }
    }
}

/*
 * Holds process-wide state as static members: mode selections, optimization switches, battery
 * level and flags that classes such as Optimize and EvvirioHelper read. Most properties follow one
 * pattern: a private backing field and a setter that raises StaticPropertyChanged only when the
 * value actually changes, naming the property through CallerMemberName. Two properties are
 * computed from the native plugin instead. CurrentGameMode queries it on every read, while
 * IsMLSupport queries it once and caches the answer. Public fields such as isClosing,
 * IsControlCleanMemory and currentPowerRemaining can be written directly, and such writes raise no
 * notification.
 */
using GarriTra.Plugin;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Windows;

namespace GarriTra
{
    public class GlobalCurrentStatus
    {
        /// <summary>
        /// A plain field, so writes raise no change notification.
        /// </summary>
        public static bool isClosing = false;

        private static GameMode originalGameMode;
        public static GameMode OriginalGameMode
        {
            get
            {
                return originalGameMode;
            }
            set
            {
                // Assigning the same mode raises no event; StartRecovery assigns the saved mode
                // here when it is given recovery data.
                if (originalGameMode != value)
                {
                    originalGameMode = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Not cached: every read calls the plugin's GetSmartFanMode and expects JSON with an
        /// integer "ret", e.g. {"ret":3} yields (GameMode)3. A false return, a missing "ret", a
        /// non-integer value or any other exception all yield Balance.
        /// </summary>
        public static GameMode CurrentGameMode
        {
            get
            {
                string outStr = string.Empty;
                try
                {
                    if (PluginDll.Instance.InvokePlugin("GetSmartFanMode", "", ref outStr))
                    {
                        JsonElement doc = (JsonElement)JsonSerializer.Deserialize(outStr, typeof(JsonElement));
                        JsonElement ret = doc.GetProperty("ret");
                        // Any integer is accepted by the cast; AutoReport maps values it does not
                        // list to "0".
                        return (GameMode)ret.GetInt32();
                    }
                }
                 catch (System.Exception ex) { return GameMode.Balance; }

                return GameMode.Balance;
            }
        }

        #region 系统优化项变量

        /// <summary>
        /// 内存优化开关打开后变为false，30秒冷却时间为防止再次打开时因内存未释放而出错
        /// </summary>
        public static bool IsControlCleanMemory = false;

        private static bool memoryOptimizeSwitch;
        /// <summary>
        /// 内存优化开关
        /// </summary>
        public static bool MemoryOptimizeSwitch
        {
            get { return memoryOptimizeSwitch; }
            set
            {
                // Equal values are ignored, so listeners see one event per real change; the other
                // notifying properties below repeat this pattern.
                if (memoryOptimizeSwitch != value)
                {
                    memoryOptimizeSwitch = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool soundLight;
        /// <summary>
        /// 音效灯光开关
        /// </summary>
        public static bool SoundLight
        {
            get { return soundLight; }
            set
            {
                if (soundLight != value)
                {
                    soundLight = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool overDrive;
        /// <summary>
        /// Overdrive开关
        /// </summary>
        public static bool OverDrive
        {
            get { return overDrive; }
            set
            {
                if (overDrive != value)
                {
                    overDrive = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool gameBoost;
        /// <summary>
        /// 游戏加速开关
        /// </summary>
        public static bool GameBoost
        {
            get { return gameBoost; }
            set
            {
                if (gameBoost != value)
                {
                    gameBoost = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool avoidtouch;
        /// <summary>
        /// 游戏误触防护开关
        /// </summary>
        public static bool Avoidtouch
        {
            get { return avoidtouch; }
            set
            {
                if (avoidtouch != value)
                {
                    avoidtouch = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool systemServiceOptimize;
        /// <summary>
        /// 系统服务优化开关
        /// </summary>
        public static bool SystemServiceOptimize
        {
            get { return systemServiceOptimize; }
            set
            {
                if (systemServiceOptimize != value)
                {
                    systemServiceOptimize = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool performMonitorSwitch;
        /// <summary>
        /// 性能监控开关
        /// </summary>
        public static bool PerformMonitorSwitch
        {
            get { return performMonitorSwitch; }
            set
            {
                if (performMonitorSwitch != value)
                {
                    performMonitorSwitch = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        private static int performanceMode;
        /// <summary>
        /// 当前性能模式
        /// </summary>
        public static int PerformanceMode
        {
            get { return performanceMode; }
            set
            {
                // Stored as a plain int next to the GameMode returned by CurrentGameMode; this
                // class does not derive one from the other.
                if (performanceMode != value)
                {
                    performanceMode = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool isChangeThermalSuc;
        /// <summary>
        /// 是否切换性能模式成功
        /// </summary>
        public static bool IsChangeThermalSuc
        {
            get { return isChangeThermalSuc; }
            set
            {
                if (isChangeThermalSuc != value)
                {
                    isChangeThermalSuc = value;
                    OnPropertyChanged();
                }
            }
        }

        private static string customModeName;
        /// <summary>
        /// 自定义模式触发时与CD管理器通信时需要，其余情况保存自定义创建的性能模式时使用。
        /// </summary>
        public static string CustomModeName
        {
            get { return customModeName; }
            set
            {
                // Strings compare by value, so assigning an equal name raises nothing, while null
                // and empty count as different values.
                if (customModeName != value)
                {
                    customModeName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The getter returns this same list, so adding or removing modes through it raises no
        /// StaticPropertyChanged.
        /// </summary>
        private static List<GameMode> supportedGameMode = new List<GameMode>();
        /// <summary>
        /// 目前已经支持的性能模式
        /// </summary>
        public static List<GameMode> SupportedGameMode => supportedGameMode;

        private static PowerMode currentPowerMode;
        /// <summary>
        /// 当前电源模式
        /// </summary>
        public static PowerMode CurrentPowerMode
        {
            get { return currentPowerMode; }
            set
            {
                if (currentPowerMode != value)
                {
                    currentPowerMode = value;
                    OnPropertyChanged();
                }
            }
        }


        private static bool isSupportSmartFan;
        /// <summary>
        /// 是否支持自定义性能优化
        /// </summary>
        public static bool IsSupportSmartFan
        {
            get { return isSupportSmartFan; }
            set
            {
                if (isSupportSmartFan != value)
                {
                    isSupportSmartFan = value;
                    OnPropertyChanged();
                }
            }
        }

        private static bool isMLSupport = false;
        /// <summary>
        /// Records that the plugin has been queried, so the query happens at most once per process.
        /// </summary>
        private static bool bRead_isMLSupport = false;
        // 是否支持性能监控
        public static bool IsMLSupport
        {
            get
            {
                if (bRead_isMLSupport == false)
                {
                    // Set before the query, so a failed or throwing call is not retried and
                    // IsMLSupport stays false for the rest of the process.
                    bRead_isMLSupport = true;

                    string outStr = string.Empty;
                    try
                    {
                        if (PluginDll.Instance.InvokePlugin("GetMLSupport", "", ref outStr))
                        {
                            JsonElement doc = (JsonElement)JsonSerializer.Deserialize(outStr, typeof(JsonElement));
                            JsonElement ret = doc.GetProperty("ret");
                            // Any positive "ret" means supported: {"ret":2} gives true and
                            // {"ret":0} gives false.
                            isMLSupport = (ret.GetInt32() > 0);
                        }
                    }
                    catch (System.Exception ex) { }
                }

                return isMLSupport;
            }
        }

        /// <summary>
        /// Starts at -1 until a value is assigned; writing this public field directly skips the
        /// notification that the property raises.
        /// </summary>
        public static int currentPowerRemaining = -1;
        public static int CurrentPowerBatteryRemaining
        {
            get { return currentPowerRemaining; }
            set
            {
                if (currentPowerRemaining != value)
                {
                    currentPowerRemaining = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 开启每日一优化成功
        /// </summary>
        private static bool inGameAccelerating = false;

        /// <summary>
        /// Set by Optimize.StopServices and cleared by StartRecovery; it is also stored in the
        /// recovery data, so it decides whether services are restored after an abnormal exit.
        /// </summary>
        public static bool InGameAccelerating
        {
            get { return inGameAccelerating; }
            set
            {
                if (inGameAccelerating != value)
                {
                    inGameAccelerating = value;
                    OnPropertyChanged();
                }
            }
        }


        private static bool isTipsDisplaying;


        public static bool IsTipsDisplaying
        {
            get { return isTipsDisplaying; }
            set
            {
                if (isTipsDisplaying != value)
                {
                    isTipsDisplaying = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// WPF looks for a static event with this name and signature when binding to static
        /// properties, so bindings on these properties update through it.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;
        static void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The sender is null because the properties are static; CallerMemberName supplies the
            // calling setter's property name.
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
    }
}

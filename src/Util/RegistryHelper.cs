using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GarriTra.Util
{
    /// <summary>
    /// 注册表配置读写。Every value lives under HKLM\SOFTWARE\WOW6432Node\Evritra\LegionZone\config in
    /// the 64-bit view, the key PerformanceMonitoringBalloon watches. A missing key or value reads
    /// as "", 0 or false; a failed write is logged. Nothing here throws.
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// 配置项路径（与 PerformanceMonitoringBalloon 监控的 pmRegPatch 相同）
        /// </summary>
        private const string configKeyPath = @"SOFTWARE\WOW6432Node\Evritra\LegionZone\config";

        private static RegistryHelper instance;

        private RegistryHelper()
        {
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static RegistryHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RegistryHelper();
                }

                return instance;
            }
        }

        #region 开关
        /// <summary>
        /// 游戏加速开关
        /// </summary>
        public bool GetIsGamingBoost() => IsOn(Read("IsGamingBoost"));

        /// <summary>
        /// 性能优化（OC）开关
        /// </summary>
        public bool GetIsPerformOCMode() => IsOn(Read("IsPerformOCMode"));

        /// <summary>
        /// 性能监控开关
        /// </summary>
        public bool GetIsPerformMonitor() => IsOn(Read("IsPerformMonitor"));

        /// <summary>
        /// 误触防护开关
        /// </summary>
        public bool GetIsMisTouch() => IsOn(Read("IsMisTouch"));

        /// <summary>
        /// 是否退出用户体验计划
        /// </summary>
        public bool GetIsQuitUEPlan() => IsOn(Read("IsQuitUEPlan"));

        /// <summary>
        /// 是否开机启动
        /// </summary>
        public bool GetIsGarriTraAutoRun() => IsOn(Read("IsGarriTraAutoRun"));
        #endregion

        #region 整数项
        /// <summary>
        /// 读取名为 key 的整数值，缺失或无法解析时为 0。
        /// </summary>
        public int GetRegistryIntDataForKey(string key) => int.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;

        /// <summary>
        /// 写入名为 key 的整数值（REG_DWORD）。
        /// </summary>
        public void SetRegistryIntDataForKey(string key, int value) => Write(key, value, RegistryValueKind.DWord);
        #endregion

        #region 数据项
        /// <summary>
        /// 异常退出恢复数据（JSON）
        /// </summary>
        public string GetRecoveryData() => Read("RecoveryData");

        public void SetRecoveryData(string data) => Write("RecoveryData", data ?? string.Empty, RegistryValueKind.String);

        /// <summary>
        /// 外设缓存数据（JSON）
        /// </summary>
        public string GetExternalDeviceData() => Read("ExternalDeviceData");

        public void SetExternalDeviceData(string data) => Write("ExternalDeviceData", data ?? string.Empty, RegistryValueKind.String);

        /// <summary>
        /// 性能监控设置（JSON）
        /// </summary>
        public string GetPerformMonitorDBData() => Read("PerformMonitorDBData");

        /// <summary>
        /// 游戏截图快捷键：a multi-string value gives one key per line; a string value such as
        /// "Ctrl+Alt+S" is split on '+'.
        /// </summary>
        public List<string> GetGameSnapshotHotkey() => SplitHotkey(Read("GameSnapshotHotkey"));

        /// <summary>
        /// 工具箱快捷键，格式同 GetGameSnapshotHotkey。
        /// </summary>
        public List<string> GetLZToolkitHotkey() => SplitHotkey(Read("LZToolkitHotkey"));

        /// <summary>
        /// LAC（外设中心）安装目录
        /// </summary>
        public string GetLACPath() => Read("LACPath");

        /// <summary>
        /// 安装目录
        /// </summary>
        public string InstallDir => Read("InstallDir");

        /// <summary>
        /// 版本号
        /// </summary>
        public string GetVersion() => Read("Version");

        /// <summary>
        /// 渠道号
        /// </summary>
        public string SupplyID => Read("SupplyID");

        /// <summary>
        /// 游戏 gameId 的记录值（value "DJGame_" + gameId）
        /// </summary>
        public string GetDJGameValue(string gameId) => Read("DJGame_" + gameId);

        /// <summary>
        /// 设备序列号哈希
        /// </summary>
        public string GetRegistryDeviceSNHash() => Read("DeviceSNHash");

        /// <summary>
        /// LAC 安装提示“不再提醒”
        /// </summary>
        public void SetLACNeverNotify() => Write("LACNeverNotify", 1, RegistryValueKind.DWord);

        /// <summary>
        /// LAC 已由外设提示安装
        /// </summary>
        public void SetLACInstallExternalDeviceFlag() => Write("LACInstallExternalDeviceFlag", 1, RegistryValueKind.DWord);
        #endregion

        #region 读写
        /// <summary>
        /// Reads one value under the configuration key as text: a number gives its digits, a
        /// multi-string its lines joined by '+'. A missing key or value, or any failure, gives "".
        /// </summary>
        private string Read(string name)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var key = baseKey.OpenSubKey(configKeyPath, false))
                {
                    var value = key?.GetValue(name);
                    if (value is string[] lines)
                    {
                        return string.Join("+", lines);
                    }
                    return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[RegistryHelper] [Read] 读取注册表异常：name = {name}, ex = {ex.Message}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes one value under the configuration key, creating the key when missing. A failure
        /// (e.g. no write access to HKLM) is logged, not thrown.
        /// </summary>
        private void Write(string name, object value, RegistryValueKind kind)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var key = baseKey.CreateSubKey(configKeyPath))
                {
                    key.SetValue(name, value, kind);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[RegistryHelper] [Write] 写入注册表异常：name = {name}, ex = {ex.Message}");
            }
        }

        /// <summary>
        /// A switch is on when its value is 1 (or the text "true").
        /// </summary>
        private static bool IsOn(string text) => text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);

        private static List<string> SplitHotkey(string text) =>
            text.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()).Where(k => k.Length > 0).ToList();
        #endregion
    }
}

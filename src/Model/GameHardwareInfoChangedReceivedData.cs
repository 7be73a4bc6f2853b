/*
 * Two shapes of hardware readings. The nested form from the plugin has one CPU block and a list of
 * GPU blocks; the flat, all-integer form serves the monitoring view.
 */
using System.Collections.Generic;

namespace GarriTra.Model
{
    /// <summary>
    /// 插件 GetMonDataForGameTips 返回的硬件实时数据
    /// </summary>
    public class GameHardwareInfoChangedReceivedData
    {
        public HardwareCPUInfo CPUInfo { get; set; }
        /// <summary>
        /// One entry per GPU; the list can hold several.
        /// </summary>
        public List<HardwareGPUInfo> GPUInfo { get; set; }
        public int Dram { get; set; }
        public int Dram_Freq { get; set; }
    }

    public class HardwareCPUInfo
    {
        public int LoadPercent { get; set; }
        public double CurFreq { get; set; }
        public int FreqMax { get; set; }
        public double Temperature { get; set; }
        public int Fan_Speed { get; set; }
        public int Fan_Speed_Max { get; set; }
        public int Power { get; set; }
    }

    /// <summary>
    /// Inherits every CPU field, so each GPU entry carries load, frequency, temperature, fan and
    /// power readings in addition to Mem_Usage.
    /// </summary>
    public class HardwareGPUInfo : HardwareCPUInfo
    {
        public int Mem_Usage { get; set; }
    }

    /// <summary>
    /// 性能监控界面使用的设备数据
    /// </summary>
    public class LZ_MSG_DEVICE_INFO
    {
        public int CpuPercent { get; set; }
        public int CpuFreq { get; set; }
        public int CpuFreqMax { get; set; }
        public int CpuTemperature { get; set; }
        public int cpu_fan_rpm { get; set; }
        public int cpu_fan_rpm_max { get; set; }
        public int cpu_power { get; set; }
        public int GpuPrecent { get; set; }
        public int GpuFreq { get; set; }
        public int GpuFreqMax { get; set; }
        public int GpuTemperature { get; set; }
        public int gpu_fan_rpm { get; set; }
        public int gpu_fan_rpm_max { get; set; }
        public int gpu_power { get; set; }
        public int gpu_mem_usage { get; set; }
        public int Power { get; set; }
        public int PowerMode { get; set; }
        public int Dram { get; set; }
        public int dram_freq { get; set; }
    }
}

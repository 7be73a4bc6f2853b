
namespace GarriTra.Model
{
    /// <summary>
    /// Overlay readings as strings, one per metric, matching the PM_*Data_* readings of
    /// PerformanceMonitoringModel. There is no Delay field here, unlike the model.
    /// </summary>
    public class PerformanceMonitoringInfo
    {
        /// <summary>
        /// 性能监控：FPS
        /// </summary>
        public string FPS
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：GPU Clock
        /// </summary>
        public string GPU_Clock
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：GPU Usage 
        /// </summary>
        public string GPU_Usage
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：GPU Temperature
        /// </summary>
        public string GPU_Temperature
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：GPU Power 
        /// </summary>
        public string GPU_Power
        {
            get; set;
        }


        /// <summary>
        /// 性能监控：GPU Fan Speed 
        /// </summary>
        public string GPU_FanSpeed
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：GPU Mem Usage 
        /// </summary>
        public string GPU_Mem_Usage
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：CPU Clock
        /// </summary>
        public string CPU_Clock
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：CPU Usage
        /// </summary>
        public string CPU_Usage
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：CPU Temperature
        /// </summary>
        public string CPU_Temperature
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：CPU Power 
        /// </summary>
        public string CPU_Power
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：CPU Fan Speed 
        /// </summary>
        public string CPU_FanSpeed
        {
            get; set;
        }

        /// <summary>
        /// 性能监控：DRAM Clock 
        /// </summary>
        public string DRAM_Clock
        {
            get; set;
        }


        /// <summary>
        /// 性能监控：DRAM Usage 
        /// </summary>
        public string DRAM_Usage
        {
            get; set;
        }

        /// <summary>
        /// 性能监控-方向 
        /// </summary>
        public int Orientation
        {
            // Orientation, Location and FontSize share names and int type with
            // PerformanceMonitoringModel. Values carry across without conversion.
            get; set;
        }

        /// <summary>
        /// 性能监控-游戏界面位置
        /// </summary>
        public int Location
        {
            get; set;
        }

        /// <summary>
        /// 性能监控-字体大小
        /// </summary>
        public int FontSize
        {
            get; set;
        }
    }
}

/*
 * Holds the state the performance overlay binds to. For each metric there is a show flag and a
 * formatted value string; alongside them sit a group of title flags and the FontSize selector.
 * Every property except FontSize raises PropertyChanged only when the new value differs, so
 * repeated assignments of the same reading cause no binding refresh. The view sets the flags from
 * the registry configuration in UpdateViewStatus, and the strings in UpdateViewData and UpdateFPS.
 */
using GarriTra.Util;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace GarriTra.Model
{
    public partial class PerformanceMonitoringModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set from the configuration's FPS value and by the test button. SpecialTextShow collapses
        /// base_group when it is false.
        /// </summary>
        bool _pM_Show_FPS;
        /// <summary>
        /// 是否显示 FPS
        /// </summary>
        public bool PM_Show_FPS {
            get {
                return this._pM_Show_FPS;
            }
            set {
                if (value != this._pM_Show_FPS) {
                    this._pM_Show_FPS = value;
                    this.NotifyPropertyChanged("PM_Show_FPS");
                }
            }
        }

        /// <summary>
        /// Displayed FPS text: UpdateFPS writes the plugin reply or "--", and ShowWindow and
        /// HideWindow reset it to "--". The != test compares string values, so "60" followed by
        /// "60" raises no notification.
        /// </summary>
        string _pM_Data_FPS;
        /// <summary>
        /// FPS 的 值
        /// </summary>
        public string PM_Data_FPS {
            get {
                return this._pM_Data_FPS;
            }
            set {
                if (value != this._pM_Data_FPS) {
                    this._pM_Data_FPS = value;
                    this.NotifyPropertyChanged("PM_Data_FPS");
                }
            }
        }
        //=============== gpu

        bool _pM_GPU_Show_Usage;
        /// <summary>
        /// GPU 是否显示 负载
        /// </summary>
        public bool PM_GPU_Show_Usage
        {
            // True when the configuration's GPU.Usage equals 1. It is one of six flags that keep
            // GPU_group visible.
            get
            {
                return this._pM_GPU_Show_Usage;
            }
            set
            {
                if (value != this._pM_GPU_Show_Usage)
                {
                    this._pM_GPU_Show_Usage = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Usage");
                }
            }
        }
        /// <summary>
        /// Load text such as "16%", or an empty string when the reading is missing.
        /// </summary>
        string _pM_GPUData_Usage;
        /// <summary>
        /// GPU 负载 的值
        /// </summary>
        public string PM_GPUData_Usage
        {
            get
            {
                return this._pM_GPUData_Usage;
            }
            set
            {
                if (value != this._pM_GPUData_Usage)
                {
                    this._pM_GPUData_Usage = value;
                    this.NotifyPropertyChanged("PM_GPUData_Usage");
                }
            }
        }


        bool _pM_GPU_Show_Temperature;
        /// <summary>
        /// GPU 是否显示 温度
        /// </summary>
        public bool PM_GPU_Show_Temperature
        {
            // True when the configuration's GPU.Temperature equals 1.
            get
            {
                return this._pM_GPU_Show_Temperature;
            }
            set
            {
                if (value != this._pM_GPU_Show_Temperature)
                {
                    this._pM_GPU_Show_Temperature = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Temperature");
                }
            }
        }
        /// <summary>
        /// Temperature text such as "60°C". The orange and red thresholds are applied to the view
        /// element, not stored here.
        /// </summary>
        string _pM_GPUData_Temperature;
        /// <summary>
        /// GPU 温度 的值
        /// </summary>
        public string PM_GPUData_Temperature
        {
            get
            {
                return this._pM_GPUData_Temperature;
            }
            set
            {
                if (value != this._pM_GPUData_Temperature)
                {
                    this._pM_GPUData_Temperature = value;
                    this.NotifyPropertyChanged("PM_GPUData_Temperature");
                }
            }
        }

        // ............... gpu 的字符
        bool _pM_GPU_Show_Clock;
        /// <summary>
        /// GPU 是否显示 频率
        /// </summary>
        public bool PM_GPU_Show_Clock
        {
            // True when the configuration's GPU.Clock equals 1.
            get
            {
                return this._pM_GPU_Show_Clock;
            }
            set
            {
                if (value != this._pM_GPU_Show_Clock)
                {
                    this._pM_GPU_Show_Clock = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Clock");
                }
            }
        }
        /// <summary>
        /// Clock text with up to two decimals and a GHz suffix, such as "1.45GHz".
        /// </summary>
        string _pM_GPUData_Clock;
        /// <summary>
        /// GPU 频率 的值
        /// </summary>
        public string PM_GPUData_Clock
        {
            get
            {
                return this._pM_GPUData_Clock;
            }
            set
            {
                if (value != this._pM_GPUData_Clock)
                {
                    this._pM_GPUData_Clock = value;
                    this.NotifyPropertyChanged("PM_GPUData_Clock");
                }
            }
        }

        bool _pM_GPU_Show_FanSpeed;
        /// <summary>
        /// GPU 是否显示 风扇转速
        /// </summary>
        public bool PM_GPU_Show_FanSpeed
        {
            // True when the configuration's GPU.FanSpeed equals 1.
            get
            {
                return this._pM_GPU_Show_FanSpeed;
            }
            set
            {
                if (value != this._pM_GPU_Show_FanSpeed)
                {
                    this._pM_GPU_Show_FanSpeed = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_FanSpeed");
                }
            }
        }
        /// <summary>
        /// Fan speed with an RPM suffix; it reads "0RPM" when the plugin sent no GPU entry.
        /// </summary>
        string _pM_GPUData_FanSpeed;
        /// <summary>
        /// GPU 风扇 转速 的值
        /// </summary>
        public string PM_GPUData_FanSpeed
        {
            get
            {
                return this._pM_GPUData_FanSpeed;
            }
            set
            {
                if (value != this._pM_GPUData_FanSpeed)
                {
                    this._pM_GPUData_FanSpeed = value;
                    this.NotifyPropertyChanged("PM_GPUData_FanSpeed");
                }
            }
        }


        bool _pM_GPU_Show_Power;
        /// <summary>
        /// GPU 是否显示 功率
        /// </summary>
        public bool PM_GPU_Show_Power
        {
            // True when the configuration's GPU.Power equals 1.
            get
            {
                return this._pM_GPU_Show_Power;
            }
            set
            {
                if (value != this._pM_GPU_Show_Power)
                {
                    this._pM_GPU_Show_Power = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Power");
                }
            }
        }
        /// <summary>
        /// GPU power after the view divides it by 1000, with a W suffix.
        /// </summary>
        string _pM_GPUData_Power;
        /// <summary>
        /// GPU 功率 的值
        /// </summary>
        public string PM_GPUData_Power
        {
            get
            {
                return this._pM_GPUData_Power;
            }
            set
            {
                if (value != this._pM_GPUData_Power)
                {
                    this._pM_GPUData_Power = value;
                    this.NotifyPropertyChanged("PM_GPUData_Power");
                }
            }
        }


        bool _pM_GPU_Show_Mem_Usage;
        /// <summary>
        /// GPU 是否显示 显存
        /// </summary>
        public bool PM_GPU_Show_Mem_Usage
        {
            // True when the configuration's GPU.Mem_Usage equals 1.
            get
            {
                return this._pM_GPU_Show_Mem_Usage;
            }
            set
            {
                if (value != this._pM_GPU_Show_Mem_Usage)
                {
                    this._pM_GPU_Show_Mem_Usage = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Mem_Usage");
                }
            }
        }
        /// <summary>
        /// GPU memory usage with a % suffix, or an empty string when missing.
        /// </summary>
        string _pM_GPUData_Mem_Usage;
        /// <summary>
        /// GPU 显存 的值
        /// </summary>
        public string PM_GPUData_Mem_Usage
        {
            get
            {
                return this._pM_GPUData_Mem_Usage;
            }
            set
            {
                if (value != this._pM_GPUData_Mem_Usage)
                {
                    this._pM_GPUData_Mem_Usage = value;
                    this.NotifyPropertyChanged("PM_GPUData_Mem_Usage");
                }
            }
        }
        //=============== cpu

        bool _pM_CPU_Show_Usage;
        /// <summary>
        /// CPU 是否显示 负载
        /// </summary>
        public bool PM_CPU_Show_Usage
        {
            // True when the configuration's CPU.Usage equals 1. It is one of five flags that keep
            // CPU_group visible.
            get
            {
                return this._pM_CPU_Show_Usage;
            }
            set
            {
                if (value != this._pM_CPU_Show_Usage)
                {
                    this._pM_CPU_Show_Usage = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Usage");
                }
            }
        }
        /// <summary>
        /// CPU load text with a % suffix.
        /// </summary>
        string _pM_CPUData_Usage;
        /// <summary>
        /// CPU 负载 的值
        /// </summary>
        public string PM_CPUData_Usage
        {
            get
            {
                return this._pM_CPUData_Usage;
            }
            set
            {
                if (value != this._pM_CPUData_Usage)
                {
                    this._pM_CPUData_Usage = value;
                    this.NotifyPropertyChanged("PM_CPUData_Usage");
                }
            }
        }


        bool _pM_CPU_Show_Temperature;
        /// <summary>
        /// CPU 是否显示 温度
        /// </summary>
        public bool PM_CPU_Show_Temperature
        {
            // True when the configuration's CPU.Temperature equals 1.
            get
            {
                return this._pM_CPU_Show_Temperature;
            }
            set
            {
                if (value != this._pM_CPU_Show_Temperature)
                {
                    this._pM_CPU_Show_Temperature = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Temperature");
                }
            }
        }
        /// <summary>
        /// CPU temperature with a °C suffix. In the view, values above 75 turn the text orange and
        /// values above 85 turn it red.
        /// </summary>
        string _pM_CPUData_Temperature;
        /// <summary>
        /// CPU 温度 的值
        /// </summary>
        public string PM_CPUData_Temperature
        {
            get
            {
                return this._pM_CPUData_Temperature;
            }
            set
            {
                if (value != this._pM_CPUData_Temperature)
                {
                    this._pM_CPUData_Temperature = value;
                    this.NotifyPropertyChanged("PM_CPUData_Temperature");
                }
            }
        }

        // ............... cpu 的字符
        bool _pM_CPU_Show_Clock;
        /// <summary>
        /// CPU 是否显示 频率
        /// </summary>
        public bool PM_CPU_Show_Clock
        {
            // True when the configuration's CPU.Clock equals 1.
            get
            {
                return this._pM_CPU_Show_Clock;
            }
            set
            {
                if (value != this._pM_CPU_Show_Clock)
                {
                    this._pM_CPU_Show_Clock = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Clock");
                }
            }
        }
        /// <summary>
        /// CPU clock in GHz, with up to two decimals after the view's scale-and-round step.
        /// </summary>
        string _pM_CPUData_Clock;
        /// <summary>
        /// CPU 频率 的值
        /// </summary>
        public string PM_CPUData_Clock
        {
            get
            {
                return this._pM_CPUData_Clock;
            }
            set
            {
                if (value != this._pM_CPUData_Clock)
                {
                    this._pM_CPUData_Clock = value;
                    this.NotifyPropertyChanged("PM_CPUData_Clock");
                }
            }
        }


        bool _pM_CPU_Show_FanSpeed;
        /// <summary>
        /// CPU 是否显示 风扇转速
        /// </summary>
        public bool PM_CPU_Show_FanSpeed
        {
            // True when the configuration's CPU.FanSpeed equals 1.
            get
            {
                return this._pM_CPU_Show_FanSpeed;
            }
            set
            {
                if (value != this._pM_CPU_Show_FanSpeed)
                {
                    this._pM_CPU_Show_FanSpeed = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_FanSpeed");
                }
            }
        }
        /// <summary>
        /// CPU fan speed with an RPM suffix.
        /// </summary>
        string _pM_CPUData_FanSpeed;
        /// <summary>
        /// CPU 风扇 转速 的值
        /// </summary>
        public string PM_CPUData_FanSpeed
        {
            get
            {
                return this._pM_CPUData_FanSpeed;
            }
            set
            {
                if (value != this._pM_CPUData_FanSpeed)
                {
                    this._pM_CPUData_FanSpeed = value;
                    this.NotifyPropertyChanged("PM_CPUData_FanSpeed");
                }
            }
        }


        bool _pM_CPU_Show_Power;
        /// <summary>
        /// CPU 是否显示 功率
        /// </summary>
        public bool PM_CPU_Show_Power
        {
            // True only when the configuration's CPU.Power equals 1 and the plugin did not ask to
            // hide CPU power.
            get
            {
                return this._pM_CPU_Show_Power;
            }
            set
            {
                if (value != this._pM_CPU_Show_Power)
                {
                    this._pM_CPU_Show_Power = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Power");
                }
            }
        }
        /// <summary>
        /// CPU power as received from the plugin, with a W suffix.
        /// </summary>
        string _pM_CPUData_Power;
        /// <summary>
        /// CPU 功率 的值
        /// </summary>
        public string PM_CPUData_Power
        {
            get
            {
                return this._pM_CPUData_Power;
            }
            set
            {
                if (value != this._pM_CPUData_Power)
                {
                    this._pM_CPUData_Power = value;
                    this.NotifyPropertyChanged("PM_CPUData_Power");
                }
            }
        }



        //=============== 内存

        bool _pM_DRAM_Show_Usage;
        /// <summary>
        /// DRAM 是否显示 负载
        /// </summary>
        public bool PM_DRAM_Show_Usage
        {
            // True when the configuration's MEM.Usage equals 1. Together with the clock flag it
            // decides whether DRAM_group is visible.
            get
            {
                return this._pM_DRAM_Show_Usage;
            }
            set
            {
                if (value != this._pM_DRAM_Show_Usage)
                {
                    this._pM_DRAM_Show_Usage = value;
                    this.NotifyPropertyChanged("PM_DRAM_Show_Usage");
                }
            }
        }
        /// <summary>
        /// Memory usage with a % suffix. The view colours it with the same 75 and 85 thresholds as
        /// the temperatures.
        /// </summary>
        string _pM_DRAMData_Usage;
        /// <summary>
        /// DRAM 负载 的值
        /// </summary>
        public string PM_DRAMData_Usage
        {
            get
            {
                return this._pM_DRAMData_Usage;
            }
            set
            {
                if (value != this._pM_DRAMData_Usage)
                {
                    this._pM_DRAMData_Usage = value;
                    this.NotifyPropertyChanged("PM_DRAMData_Usage");
                }
            }
        }


        // ............... 内存 的字符
        bool _pM_DRAM_Show_Clock;
        /// <summary>
        /// DRAM 是否显示 频率
        /// </summary>
        public bool PM_DRAM_Show_Clock
        {
            // True when the configuration's MEM.Clock equals 1.
            get
            {
                return this._pM_DRAM_Show_Clock;
            }
            set
            {
                if (value != this._pM_DRAM_Show_Clock)
                {
                    this._pM_DRAM_Show_Clock = value;
                    this.NotifyPropertyChanged("PM_DRAM_Show_Clock");
                }
            }
        }
        /// <summary>
        /// Memory clock with an MHz suffix, unlike the GHz used for the CPU and GPU clocks.
        /// </summary>
        string _pM_DRAMData_Clock;
        /// <summary>
        /// DRAM 频率 的值
        /// </summary>
        public string PM_DRAMData_Clock
        {
            get
            {
                return this._pM_DRAMData_Clock;
            }
            set
            {
                if (value != this._pM_DRAMData_Clock)
                {
                    this._pM_DRAMData_Clock = value;
                    this.NotifyPropertyChanged("PM_DRAMData_Clock");
                }
            }
        }
        //============= 只显示不能配制的 原素

        bool _PM_GPU_Show_Temp_Title;
        /// <summary>
        /// The title flags follow the same change-only pattern. The string passed to
        /// NotifyPropertyChanged must match the property name exactly, or bound elements will not
        /// refresh.
        /// </summary>
        public bool PM_GPU_Show_Temp_Title
        {
            get
            {
                return this._PM_GPU_Show_Temp_Title;
            }
            set
            {
                if (value != this._PM_GPU_Show_Temp_Title)
                {
                    this._PM_GPU_Show_Temp_Title = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Temp_Title");
                }
            }
        }

        bool _PM_GPU_Show_Clock_Title;
        /// <summary>
        /// GPU clock title flag; it notifies only on a real change.
        /// </summary>
        public bool PM_GPU_Show_Clock_Title
        {
            get
            {
                return this._PM_GPU_Show_Clock_Title;
            }
            set
            {
                if (value != this._PM_GPU_Show_Clock_Title)
                {
                    this._PM_GPU_Show_Clock_Title = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Clock_Title");
                }
            }
        }

        bool _PM_GPU_Show_Fans_Title;
        /// <summary>
        /// GPU fan title flag; it notifies only on a real change.
        /// </summary>
        public bool PM_GPU_Show_Fans_Title
        {
            get
            {
                return this._PM_GPU_Show_Fans_Title;
            }
            set
            {
                if (value != this._PM_GPU_Show_Fans_Title)
                {
                    this._PM_GPU_Show_Fans_Title = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Fans_Title");
                }
            }
        }

        bool _PM_GPU_Show_Power_Title;
        /// <summary>
        /// GPU power title flag; it notifies only on a real change.
        /// </summary>
        public bool PM_GPU_Show_Power_Title
        {
            get
            {
                return this._PM_GPU_Show_Power_Title;
            }
            set
            {
                if (value != this._PM_GPU_Show_Power_Title)
                {
                    this._PM_GPU_Show_Power_Title = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_Power_Title");
                }
            }
        }

        bool _PM_GPU_Show_RAM_Title;
        /// <summary>
        /// GPU memory title flag; its notification name must stay "PM_GPU_Show_RAM_Title" to match
        /// the property.
        /// </summary>
        public bool PM_GPU_Show_RAM_Title
        {
            get
            {
                return this._PM_GPU_Show_RAM_Title;
            }
            set
            {
                if (value != this._PM_GPU_Show_RAM_Title)
                {
                    this._PM_GPU_Show_RAM_Title = value;
                    this.NotifyPropertyChanged("PM_GPU_Show_RAM_Title");
                }
            }
        }

        //============

        bool _PM_CPU_Show_Temp_Title;
        /// <summary>
        /// CPU title flags start here and use the same change-only notification.
        /// </summary>
        public bool PM_CPU_Show_Temp_Title
        {
            get
            {
                return this._PM_CPU_Show_Temp_Title;
            }
            set
            {
                if (value != this._PM_CPU_Show_Temp_Title)
                {
                    this._PM_CPU_Show_Temp_Title = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Temp_Title");
                }
            }
        }

        bool _PM_CPU_Show_Clock_Title;
        public bool PM_CPU_Show_Clock_Title
        {
            get
            {
                return this._PM_CPU_Show_Clock_Title;
            }
            set
            {
                if (value != this._PM_CPU_Show_Clock_Title)
                {
                    this._PM_CPU_Show_Clock_Title = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Clock_Title");
                }
            }
        }

        bool _PM_CPU_Show_Fans_Title;
        public bool PM_CPU_Show_Fans_Title
        {
            get
            {
                return this._PM_CPU_Show_Fans_Title;
            }
            set
            {
                if (value != this._PM_CPU_Show_Fans_Title)
                {
                    this._PM_CPU_Show_Fans_Title = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Fans_Title");
                }
            }
        }

        bool _PM_CPU_Show_Power_Title;
        public bool PM_CPU_Show_Power_Title
        {
            get
            {
                return this._PM_CPU_Show_Power_Title;
            }
            set
            {
                if (value != this._PM_CPU_Show_Power_Title)
                {
                    this._PM_CPU_Show_Power_Title = value;
                    this.NotifyPropertyChanged("PM_CPU_Show_Power_Title");
                }
            }
        }

        //============
        bool _PM_DRAM_Show_Clock_Title;
        /// <summary>
        /// DRAM clock title flag; it notifies only on a real change.
        /// </summary>
        public bool PM_DRAM_Show_Clock_Title
        {
            get
            {
                return this._PM_DRAM_Show_Clock_Title;
            }
            set
            {
                if (value != this._PM_DRAM_Show_Clock_Title)
                {
                    this._PM_DRAM_Show_Clock_Title = value;
                    this.NotifyPropertyChanged("PM_DRAM_Show_Clock_Title");
                }
            }
        }

        /// <summary>
        /// Raw stored size. It starts at 0 and is never left below 18 once read or set.
        /// </summary>
        int _fontSize;
        /// <summary>
        ///字号大小 有3种 小(9)  中(20) 大 （48）
        /// 默认中   FontSize2.0 修配制，只有小和大两个选项
        /// </summary>
        public int FontSize {
            // Reading also normalises the value: a stored size below 18, including the initial 0,
            // is rewritten to 20 and returned. So 0 reads as 20, while 48 reads as 48.
            get {
                return _fontSize < 18 ? (_fontSize = 20) : _fontSize;
            }
            set {
                // Any value below 18 is stored as 20, so 9 becomes 20 and 18 stays 18. Unlike the
                // other properties, this one raises PropertyChanged on every set, even when the
                // value is unchanged.
                _fontSize = value < 18 ? 20 : value;
                this.NotifyPropertyChanged("FontSize");
            }
        }

        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is subscribed.
        /// Every caller passes the name explicitly; CallerMemberName fills it in only when it is
        /// omitted.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

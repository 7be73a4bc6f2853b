using GarriTra.Util;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace GarriTra.Model
{
    /// <summary>
    /// Bindable state for the overlay. The XAML binds value text, visibility flags, backgrounds and
    /// orientation to this object, so every setter must raise PropertyChanged with the exact
    /// property name or the view will not refresh.
    /// </summary>
    public class PerformanceMonitoringModel : INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance. The overlay window makes it the DataContext of its panel and writes
        /// all readings and settings into it, so replacing this field after start would leave the
        /// view bound to the old object.
        /// </summary>
        public static PerformanceMonitoringModel Instance = new PerformanceMonitoringModel();


        /// <summary>
        /// Drives the FPS value's visibility and, through SpecialTextShow, the whole FPS group
        /// including its title.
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
                // Raises only on a real change, so the once-per-second refresh does not rebind
                // unchanged values.
                if (value != this._pM_Show_FPS) {
                    this._pM_Show_FPS = value;
                    this.NotifyPropertyChanged("PM_Show_FPS");
                }
            }
        }

        /// <summary>
        /// Plugin text as is, or "--" when the plugin reports 0 or the window is shown or hidden.
        /// It is null until the first write, which shows as blank text.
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
                // String != compares content, so writing the same reading again raises nothing.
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
            // The six PM_GPU_Show_* flags are read together in SpecialTextShow. The GPU group,
            // title included, collapses only when all six are false.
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
        string _pM_GPUData_Usage;
        /// <summary>
        /// GPU 负载 的值
        /// </summary>
        public string PM_GPUData_Usage
        {
            // Holds the reading with its unit already appended, e.g. "16" becomes "16%". It is
            // empty when the plugin gave no value.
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
            // False collapses the value through BooleanToVisibilityConverter, so it takes no room
            // in the row and leaves no gap.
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
        string _pM_GPUData_Temperature;
        /// <summary>
        /// GPU 温度 的值
        /// </summary>
        public string PM_GPUData_Temperature
        {
            // Holds e.g. "60°C". Its colour is set separately on the TextBlock: white up to 75,
            // orange above 75 up to 85, red above 85.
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
        string _pM_GPUData_Clock;
        /// <summary>
        /// GPU 频率 的值
        /// </summary>
        public string PM_GPUData_Clock
        {
            // Holds e.g. "0.36GHz". The clock arrives in hundredths and is divided by 100 before
            // the unit is appended.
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
        string _pM_GPUData_FanSpeed;
        /// <summary>
        /// GPU 风扇 转速 的值
        /// </summary>
        public string PM_GPUData_FanSpeed
        {
            // Holds the fan reading with "RPM" appended, e.g. "2530RPM".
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
        string _pM_GPUData_Power;
        /// <summary>
        /// GPU 功率 的值
        /// </summary>
        public string PM_GPUData_Power
        {
            // Holds the reading with "W" appended, e.g. "23W".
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
        string _pM_GPUData_Mem_Usage;
        /// <summary>
        /// GPU 显存 的值
        /// </summary>
        public string PM_GPUData_Mem_Usage
        {
            // Holds the video memory load with "%" appended, e.g. "9%".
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
            // The five PM_CPU_Show_* flags decide the CPU group. It collapses only when all five
            // are false.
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
        string _pM_CPUData_Usage;
        /// <summary>
        /// CPU 负载 的值
        /// </summary>
        public string PM_CPUData_Usage
        {
            // Holds the load with "%" appended, e.g. "15%".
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
        string _pM_CPUData_Temperature;
        /// <summary>
        /// CPU 温度 的值
        /// </summary>
        public string PM_CPUData_Temperature
        {
            // Uses the same thresholds and colours as the GPU temperature: 64 stays white, 80
            // turns orange, 90 turns red.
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
        string _pM_CPUData_Clock;
        /// <summary>
        /// CPU 频率 的值
        /// </summary>
        public string PM_CPUData_Clock
        {
            // Holds e.g. "1.44GHz". The source clock is rounded to two decimals before display.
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
        string _pM_CPUData_FanSpeed;
        /// <summary>
        /// CPU 风扇 转速 的值
        /// </summary>
        public string PM_CPUData_FanSpeed
        {
            // Holds the fan reading with "RPM" appended, e.g. "2554RPM".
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
            // Set true only when the saved flag is 1 and the plugin does not ask to hide CPU
            // power. Either condition alone leaves it false.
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
        string _pM_CPUData_Power;
        /// <summary>
        /// CPU 功率 的值
        /// </summary>
        public string PM_CPUData_Power
        {
            // Holds the reading with "W" appended, e.g. "26W".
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
            // The RAM group collapses only when both DRAM flags are false.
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
        string _pM_DRAMData_Usage;
        /// <summary>
        /// DRAM 负载 的值
        /// </summary>
        public string PM_DRAMData_Usage
        {
            get
            {
                // Holds the memory load with "%" appended, e.g. "64%". Above 75 the text turns
                // orange and above 85 red.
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
        string _pM_DRAMData_Clock;
        /// <summary>
        /// DRAM 频率 的值
        /// </summary>
        public string PM_DRAMData_Clock
        {
            get
            {
                // Holds the reading with "MHz" appended, e.g. "4.80" becomes "4.80MHz".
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

        //====================


        private Brush _verticalBackground;
        /// <summary>
        /// 垂直的背景
        /// </summary>
        public Brush VerticalBackground
        {
            // Bound to the inner StackPanel background. The window fills it only in vertical
            // layout and sets it fully transparent in horizontal layout.
            get { return _verticalBackground; }
            set
            {
                // Brush has no value equality, so this compares references. A new brush with the
                // same colours still raises a change.
                if (value != this._verticalBackground)
                {
                    this._verticalBackground = value;
                    this.NotifyPropertyChanged("VerticalBackground");
                }
            }
        }
        private Brush _horizontalBackground;
        /// <summary>
        /// 水平的背景
        /// </summary>
        public Brush HorizontalBackground
        {
            // Bound to the outer Border. It is filled in horizontal layout and transparent in
            // vertical layout, so only one of the two backgrounds paints at a time.
            get { return _horizontalBackground; }
            set
            {
                if (value != this._horizontalBackground)
                {
                    this._horizontalBackground = value;
                    this.NotifyPropertyChanged("HorizontalBackground");
                }
            }
        }





        /// <summary>
        /// Only 1 switches the panel to vertical through the XAML DataTrigger. 0 and any other
        /// value lay the groups out side by side.
        /// </summary>
        int _orientation;

        /// <summary>
        /// 控件方向 0 横向 1  垂直
        /// </summary>
        public int Orientation {
            get {
                return this._orientation;
            }
            set {
                if (value != this._orientation) {
                    this._orientation = value;
                    this.NotifyPropertyChanged("Orientation");
                }
            }
        }

        int _location;

        /// <summary>
        /// 显示的位置 0 左上角  1 右上角
        /// </summary>
        public int Location
        {
            // 0 and 1 are the only values that place the panel. For any other value ChangeLocation
            // clears the canvas and adds nothing back.
            get
            {
                return this._location;
            }
            set
            {
                if (value != this._location)
                {
                    this._location = value;
                    this.NotifyPropertyChanged("Location");
                }
            }
        }


        int _fontSize;

		/// <summary>
		///字号大小 有3种 小(9)  中(20) 大 （48）
		/// 默认中   FontSize2.0 修配制，只有小和大两个选项
		/// </summary>
		public int FontSize {
            // Any value below 18, including the 0 of an unset field, reads as 20 and is written
            // back without raising PropertyChanged. 18 and above pass through, e.g. 48 stays 48.
            get {
                return _fontSize < 18 ? (_fontSize = 20) : _fontSize;
            }
            set {
                // Same floor as the getter: anything below 18 is stored as 20.
                _fontSize = value < 18 ? 20 : value;
                // Unlike the other setters, this raises on every write, even when the value is
                // unchanged.
                this.NotifyPropertyChanged("FontSize");
            }
        }

        /// <summary>
        /// The subscribers are the WPF bindings in the overlay's XAML.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass the name explicitly. CallerMemberName only fills it when the argument is
        /// omitted, and then it names the calling property.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscriber there is nothing to notify, so raising is skipped.
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }



}

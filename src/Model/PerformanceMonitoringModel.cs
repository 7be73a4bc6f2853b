using GarriTra.Language;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace GarriTra.Model
{
    /// <summary>
    /// 帧率监控显示位置数据
    /// </summary>
    internal class PerformanceMonitoringModel : INotifyPropertyChanged
    {
        #region 单例

        /// <summary>
        /// Single shared instance for the overlay. It is only assigned when null, so the first
        /// instance is kept.
        /// </summary>
        static PerformanceMonitoringModel _instance;

        /// <summary>
        /// Expression form of the notifier. The body must be a member access, as in () =&gt;
        /// this.FontSize, or the cast throws InvalidCastException. It yields the name without a
        /// string literal, so a rename keeps the event name in step.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            MemberExpression body = (MemberExpression)action.Body;
            string propertyName = body.Member.Name;
            RaisePropertyChanged(propertyName);
        }

        static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            var body = (MemberExpression)action.Body;
            return body.Member.Name;
        }

        /// <summary>
        /// Raises on every call. The setters below do not compare old and new values, so each
        /// assignment refreshes every binding even if nothing changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 单例
        /// </summary>
        public static PerformanceMonitoringModel Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PerformanceMonitoringModel();
                return _instance;
            }
        }
        #endregion

        #region 监控背景色
        /// <summary>
        /// 水平
        /// </summary>
        private Brush horizontalBackground;
        /// <summary>
        /// Brush for the horizontal layout. A Brush built on another thread has to be frozen before
        /// the UI thread can render it; the same holds for VerticalBackground.
        /// </summary>
        public Brush HorizontalBackground
        {
            get { return horizontalBackground; }
            set
            {
                horizontalBackground = value;
                this.RaisePropertyChanged(() => this.HorizontalBackground);
            }
        }

        /// <summary>
        /// 垂直
        /// </summary>
        private Brush verticalBackground;
        public Brush VerticalBackground
        {
            get { return verticalBackground; }
            set
            {
                verticalBackground = value;
                this.RaisePropertyChanged(() => this.VerticalBackground);
            }
        }

        //--星星
        private ImageSource spliteBackground;
        /// <summary>
        /// Typed as ImageSource, unlike the two Brush backgrounds above. It holds an image, not a
        /// fill.
        /// </summary>
        public ImageSource SpliteBackground
        {
            get { return spliteBackground; }
            set
            {
                spliteBackground = value;
                this.RaisePropertyChanged(() => this.SpliteBackground);
            }
        }
        #endregion

        /// <summary>
        /// Only this reading has a starting value, "66". The other readings start null until first
        /// set.
        /// </summary>
        private string _PM_Data_FPS = "66";
        /// <summary>
        /// 性能监控：FPS
        /// </summary>
        public string PM_Data_FPS
        {
            get { return _PM_Data_FPS; }
            // Stores before notifying. Listeners read the property back inside the handler, so the
            // reverse order would hand them the old value.
            set
            {
                _PM_Data_FPS = value;
                this.RaisePropertyChanged(() => this.PM_Data_FPS);
            }
        }

        /// <summary>
        /// Delay has no counterpart field in PerformanceMonitoringInfo.
        /// </summary>
        private string _PM_Data_Delay;
        /// <summary>
        /// 性能监控：Delay
        /// </summary>
        public string PM_Data_Delay
        {
            get { return _PM_Data_Delay; }
            set
            {
                _PM_Data_Delay = value;
                this.RaisePropertyChanged(() => this.PM_Data_Delay);
            }
        }

        /// <summary>
        /// Readings are held as strings. This model does no parsing, rounding or unit handling;
        /// what is set is shown as is.
        /// </summary>
        private string _PM_CPUData_Clock;
        /// <summary>
        /// 性能监控：CPU Clock
        /// </summary>
        public string PM_CPUData_Clock
        {
            get { return _PM_CPUData_Clock; }
            set
            {
                _PM_CPUData_Clock = value;
                this.RaisePropertyChanged(() => this.PM_CPUData_Clock);
            }
        }

        private string _PM_CPUData_Usage;
        /// <summary>
        /// 性能监控：CPU Usage
        /// </summary>
        public string PM_CPUData_Usage
        {
            get { return _PM_CPUData_Usage; }
            set
            {
                _PM_CPUData_Usage = value;
                this.RaisePropertyChanged(() => this.PM_CPUData_Usage);
            }
        }

        private string _PM_CPUData_Temperature;
        /// <summary>
        /// 性能监控：CPU Temperature
        /// </summary>
        public string PM_CPUData_Temperature
        {
            get { return _PM_CPUData_Temperature; }
            set
            {
                _PM_CPUData_Temperature = value;
                this.RaisePropertyChanged(() => this.PM_CPUData_Temperature);
            }
        }

        private string _PM_CPUData_Power;
        /// <summary>
        /// 性能监控：CPU Power 
        /// </summary>
        public string PM_CPUData_Power
        {
            get { return _PM_CPUData_Power; }
            set
            {
                _PM_CPUData_Power = value;
                this.RaisePropertyChanged(() => this.PM_CPUData_Power);
            }
        }

        private string _PM_CPUData_FanSpeed;
        /// <summary>
        /// 性能监控：CPU Fan Speed 
        /// </summary>
        public string PM_CPUData_FanSpeed
        {
            get { return _PM_CPUData_FanSpeed; }
            set
            {
                _PM_CPUData_FanSpeed = value;
                this.RaisePropertyChanged(() => this.PM_CPUData_FanSpeed);
            }
        }

        /// <summary>
        /// GPU readings follow the same string pattern. Only the GPU group has a memory-usage
        /// reading, PM_GPUData_Mem_Usage.
        /// </summary>
        private string _PM_GPUData_Clock;
        /// <summary>
        /// 性能监控：GPU Clock
        /// </summary>
        public string PM_GPUData_Clock
        {
            get { return _PM_GPUData_Clock; }
            set
            {
                _PM_GPUData_Clock = value;
                this.RaisePropertyChanged(() => this.PM_GPUData_Clock);
            }
        }

        private string _PM_GPUData_Usage;

        /// <summary>
        /// 性能监控：GPU Usage 
        /// </summary>
        public string PM_GPUData_Usage
        {
            get { return _PM_GPUData_Usage; }
            set
            {
                _PM_GPUData_Usage = value;
                this.RaisePropertyChanged(() => this.PM_GPUData_Usage);
            }
        }

        private string _PM_GPUData_Temperature;

        /// <summary>
        /// 性能监控：GPU Temperature
        /// </summary>
        public string PM_GPUData_Temperature
        {
            get { return _PM_GPUData_Temperature; }
            set
            {
                _PM_GPUData_Temperature = value;
                this.RaisePropertyChanged(() => this.PM_GPUData_Temperature);
            }
        }

        private string _PM_GPUData_Power;
        /// <summary>
        /// 性能监控：GPU Power 
        /// </summary>
        public string PM_GPUData_Power
        {
            get { return _PM_GPUData_Power; }
            set
            {
                _PM_GPUData_Power = value;
                this.RaisePropertyChanged(() => this.PM_GPUData_Power);
            }
        }

        private string _PM_GPUData_FanSpeed;
        /// <summary>
        /// 性能监控：GPU Fan Speed 
        /// </summary>
        public string PM_GPUData_FanSpeed
        {
            get { return _PM_GPUData_FanSpeed; }
            set
            {
                _PM_GPUData_FanSpeed = value;
                this.RaisePropertyChanged(() => this.PM_GPUData_FanSpeed);
            }
        }

        private string _PM_GPUData_Mem_Usage;
        /// <summary>
        /// 性能监控：GPU Mem Usage 
        /// </summary>
        public string PM_GPUData_Mem_Usage
        {
            get { return _PM_GPUData_Mem_Usage; }
            set
            {
                _PM_GPUData_Mem_Usage = value;
                this.RaisePropertyChanged(() => this.PM_GPUData_Mem_Usage);
            }
        }

        /// <summary>
        /// DRAM has only clock and usage, with no temperature, power or fan reading.
        /// </summary>
        private string _PM_DRAMData_Clock;

        /// <summary>
        /// 性能监控：DRAM Clock 
        /// </summary>
        public string PM_DRAMData_Clock
        {
            get { return _PM_DRAMData_Clock; }
            set
            {
                _PM_DRAMData_Clock = value;
                this.RaisePropertyChanged(() => this.PM_DRAMData_Clock);
            }
        }


        private string _PM_DRAMData_Usage;

        /// <summary>
        /// 性能监控：DRAM Usage 
        /// </summary>
        public string PM_DRAMData_Usage
        {
            get { return _PM_DRAMData_Usage; }
            set
            {
                _PM_DRAMData_Usage = value;
                this.RaisePropertyChanged(() => this.PM_DRAMData_Usage);
            }
        }

        /// <summary>
        /// Orientation and Location are int codes with no range check here. Any integer is stored
        /// and announced.
        /// </summary>
        private int orientation;
        /// <summary>
        /// 性能监控-方向 
        /// </summary>
        public int Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                this.RaisePropertyChanged(() => this.Orientation);
            }
        }

        private int location;
        /// <summary>
        /// 性能监控-游戏界面位置
        /// </summary>
        public int Location
        {
            get { return location; }
            set
            {
                location = value;
                this.RaisePropertyChanged(() => this.Location);
            }
        }

        /// <summary>
        /// FontSize starts at 0 until assigned.
        /// </summary>
        private int fontSize;
        /// <summary>
        /// 性能监控-字体大小
        /// </summary>
        public int FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                this.RaisePropertyChanged(() => this.FontSize);
            }
        }



        //---以下是开关监控项

        private bool _PM_Show_FPS;
        /// <summary>
        /// 性能监控开关：FPS
        /// </summary>
        public bool PM_Show_FPS
        {
            get { return _PM_Show_FPS; }
            set
            {
                _PM_Show_FPS = value;
                this.RaisePropertyChanged(() => this.PM_Show_FPS);
            }
        }

        /// <summary>
        /// Show flags start false. Each pairs by name with a reading above, e.g. PM_CPU_Show_Clock
        /// with PM_CPUData_Clock. FPS has a flag but Delay has none.
        /// </summary>
        private bool _PM_CPU_Show_Clock;
        /// <summary>
        /// 性能监控开关：CPU Clock
        /// </summary>
        public bool PM_CPU_Show_Clock
        {
            get { return _PM_CPU_Show_Clock; }
            set
            {
                _PM_CPU_Show_Clock = value;
                this.RaisePropertyChanged(() => this.PM_CPU_Show_Clock);
            }
        }

        private bool _PM_CPU_Show_Usage;
        /// <summary>
        /// 性能监控开关：CPU Usage
        /// </summary>
        public bool PM_CPU_Show_Usage
        {
            get { return _PM_CPU_Show_Usage; }
            set
            {
                _PM_CPU_Show_Usage = value;
                this.RaisePropertyChanged(() => this.PM_CPU_Show_Usage);
            }
        }

        private bool _PM_CPU_Show_Temperature;
        /// <summary>
        /// 性能监控开关：CPU Temperature
        /// </summary>
        public bool PM_CPU_Show_Temperature
        {
            get { return _PM_CPU_Show_Temperature; }
            set
            {
                _PM_CPU_Show_Temperature = value;
                this.RaisePropertyChanged(() => this.PM_CPU_Show_Temperature);
            }
        }

        private bool _PM_CPU_Show_Power;
        /// <summary>
        /// 性能监控开关：CPU Power 
        /// </summary>
        public bool PM_CPU_Show_Power
        {
            get { return _PM_CPU_Show_Power; }
            set
            {
                _PM_CPU_Show_Power = value;
                this.RaisePropertyChanged(() => this.PM_CPU_Show_Power);
            }
        }

        private bool _PM_CPU_Show_FanSpeed;
        /// <summary>
        /// 性能监控开关：CPU Fan Speed 
        /// </summary>
        public bool PM_CPU_Show_FanSpeed
        {
            get { return _PM_CPU_Show_FanSpeed; }
            set
            {
                _PM_CPU_Show_FanSpeed = value;
                this.RaisePropertyChanged(() => this.PM_CPU_Show_FanSpeed);
            }
        }

        private bool _PM_GPU_Show_Clock;
        /// <summary>
        /// 性能监控开关：GPU Clock
        /// </summary>
        public bool PM_GPU_Show_Clock
        {
            get { return _PM_GPU_Show_Clock; }
            set
            {
                _PM_GPU_Show_Clock = value;
                this.RaisePropertyChanged(() => this.PM_GPU_Show_Clock);
            }
        }

        private bool _PM_GPU_Show_Usage;
        /// <summary>
        /// 性能监控开关：GPU Usage 
        /// </summary>
        public bool PM_GPU_Show_Usage
        {
            get { return _PM_GPU_Show_Usage; }
            set
            {
                _PM_GPU_Show_Usage = value;
                this.RaisePropertyChanged(() => this.PM_GPU_Show_Usage);
            }
        }

        private bool _PM_GPU_Show_Temperature;
        /// <summary>
        /// 性能监控开关：GPU Temperature
        /// </summary>
        public bool PM_GPU_Show_Temperature
        {
            get { return _PM_GPU_Show_Temperature; }
            set
            {
                _PM_GPU_Show_Temperature = value;
                this.RaisePropertyChanged(() => this.PM_GPU_Show_Temperature);
            }
        }

        private bool _PM_GPU_Show_Power;
        /// <summary>
        /// 性能监控开关：GPU Power 
        /// </summary>
        public bool PM_GPU_Show_Power
        {
            get { return _PM_GPU_Show_Power; }
            set
            {
                _PM_GPU_Show_Power = value;
                this.RaisePropertyChanged(() => this.PM_GPU_Show_Power);
            }
        }

        private bool _PM_GPU_Show_FanSpeed;
        /// <summary>
        /// 性能监控开关：GPU Fan Speed 
        /// </summary>
        public bool PM_GPU_Show_FanSpeed
        {
            get { return _PM_GPU_Show_FanSpeed; }
            set
            {
                _PM_GPU_Show_FanSpeed = value;
                this.RaisePropertyChanged(() => this.PM_GPU_Show_FanSpeed);
            }
        }

        /// <summary>
        /// This GPU memory flag pairs with PM_GPUData_Mem_Usage, not with a DRAM field.
        /// </summary>
        private bool _PM_GPU_Show_Mem_Usage;
        /// <summary>
        /// 性能监控开关：GPU Mem Usage 
        /// </summary>
        public bool PM_GPU_Show_Mem_Usage
        {
            get { return _PM_GPU_Show_Mem_Usage; }
            set
            {
                _PM_GPU_Show_Mem_Usage = value;
                this.RaisePropertyChanged(() => this.PM_GPU_Show_Mem_Usage);
            }
        }


        /// <summary>
        /// The DRAM flags pair with PM_DRAMData_Clock and PM_DRAMData_Usage.
        /// </summary>
        private bool _PM_DRAM_Show_Clock;

        /// <summary>
        /// 性能监控开关：DRAM Clock 
        /// </summary>
        public bool PM_DRAM_Show_Clock
        {
            get { return _PM_DRAM_Show_Clock; }
            set
            {
                _PM_DRAM_Show_Clock = value;
                this.RaisePropertyChanged(() => this.PM_DRAM_Show_Clock);
            }
        }


        private bool _PM_DRAM_Show_Usage;

        /// <summary>
        /// 性能监控开关：DRAM Usage 
        /// </summary>
        public bool PM_DRAM_Show_Usage
        {
            get { return _PM_DRAM_Show_Usage; }
            set
            {
                _PM_DRAM_Show_Usage = value;
                this.RaisePropertyChanged(() => this.PM_DRAM_Show_Usage);
            }
        }
    }
}

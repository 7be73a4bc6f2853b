/*
 * Shows an always-on-top overlay with FPS, CPU, GPU and memory readings, plus a full-screen layer
 * that draws person boxes. The overlay is click-through and kept out of the taskbar. The tips
 * panel binds to the shared PerformanceMonitoringModel. A background thread watches a registry
 * key; when the JSON stored there changes, UpdateViewStatus turns it into show flags, font size,
 * spacing, background and position. While the overlay is shown, a one-second DispatcherTimer asks
 * the plugin for FPS on every tick and for hardware data on every fifth tick, and UpdateViewData
 * formats those numbers into model strings on the UI thread.
 */
using GarriTra.Model;
using GarriTra.Model.JsonData;
using GarriTra.Util;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GarriTra.Balloons
{
    /// <summary>
    /// PerformanceMonitoringBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class PerformanceMonitoringBalloon : Window
    {
        #region windows resize
        // 获得窗口的样式，需引入  user32.DLL
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);
        /// <summary>
        /// Extended window style bits: WS_EX_TRANSPARENT lets mouse input fall through to the
        /// windows below, and WS_EX_TOOLWINDOW keeps the window out of the taskbar and the Alt+Tab
        /// list.
        /// </summary>
        const int WS_EX_TRANSPARENT = 0x20;
        const int WS_EX_TOOLWINDOW = 0x80;
        /// <summary>
        /// Holds the extended style read before the last change. It is static, so every call to
        /// SetWindowExTransparent overwrites the same value, whichever window it came from.
        /// </summary>
        static int extendedStyle = 0;
        /// <summary>
        /// Index passed to GetWindowLong and SetWindowLong so that they address the extended style
        /// rather than the basic window style.
        /// </summary>
        const int GWL_EXSTYLE = -20;
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        /// <summary>
        /// 设置窗口鼠标穿透
        /// </summary>
        /// <param name="hwnd"></param>
        public static void SetWindowExTransparent(IntPtr hwnd)
        {
            // Reads the current extended style first, so the OR below adds the two bits without
            // clearing any that WPF has already set on the window.
            extendedStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
            SetWindowLong(hwnd, GWL_EXSTYLE, extendedStyle | WS_EX_TRANSPARENT | WS_EX_TOOLWINDOW);
        }
        /// <summary>
        ///  窗口穿透
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            try
            {
                // The native handle exists only once the HwndSource has been created, which is why
                // the style change runs here and not in the constructor. InitWindow's Show call is
                // what first brings the window to this point.
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                SetWindowExTransparent(hwnd);
            }
            catch (Exception ex)
            {
                // A failure is only logged and leaves the window's extended style as it was.
                LogHelper.Log($"[OnSourceInitialized] exception = {ex}");
            }
        }
        #endregion

        // 性能监控，注册表路径
        private const string pmRegPatch = @"SOFTWARE\WOW6432Node\Evritra\LegionZone\config";

        /// <summary>
        /// Static and replaced by every Init. MonitorRegChange checks it at the top of each loop
        /// pass, and ExitRegThread and Window_Closed cancel it.
        /// </summary>
        private static CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Event handle that wakes the registry thread out of its wait. It is zero until
        /// MonitorRegChange creates it, and that thread sets it back to zero when it releases it.
        /// </summary>
        private IntPtr terminateEvent = IntPtr.Zero;

        /// <summary>
        /// 记录已经修改的 json 值，初始化为  90000  防止 change 第一个时不执行
        /// </summary>
        private string init_Flag_Str = "90000";

        /// <summary>
        /// The same object as PerformanceMonitoringModel.Instance and as the tips panel's
        /// DataContext, so writing its properties updates the bound text.
        /// </summary>
        private PerformanceMonitoringModel monitoringModel;

        /// <summary>
        /// Builds the visual tree before anything else, because Init reads rootGridTips and canvas.
        /// The display-settings handler added next is a static event subscription, and
        /// Window_Closed removes it again.
        /// </summary>
        public PerformanceMonitoringBalloon()
        {
            this.InitializeComponent();

            //监听系统显示设置变化
            SystemEvents.DisplaySettingsChanged += new EventHandler(DisplaySettingsChanged);

            Init();
        }

        #region 主屏幕改变事件 

        /// <summary>
        /// 主屏幕分辨率改变时，系统通知位置调整
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Runs whenever the display configuration changes. The panel is repositioned because
            // its right-hand placement is computed from SystemParameters.PrimaryScreenWidth.
            LogHelper.Log($" ChangeLocation  1 ActualHeight = {rootGridTips.ActualHeight}");
            Utils.DelayWork(ChangeLocation, 10);
        }
        #endregion

        #region 本地数据

        /// <summary>
        /// The order of steps matters. The DataContext is set before InitCheckReg, so flags applied
        /// there reach the bindings. UpdateViewData then fills every reading with placeholder
        /// values. The registry watcher starts last, after the token source it polls exists.
        /// </summary>
        private void Init()
        {
            // Pins the window origin to the top-left corner of the primary screen; ChangeLocation
            // later places the panel inside the window's canvas.
            Left = 0;
            Top = 0;
            monitoringModel = PerformanceMonitoringModel.Instance;
            rootGridTips.DataContext = PerformanceMonitoringModel.Instance;

            InitCheckReg();

            UpdateViewData(getTestInfo());

            LogHelper.Log($"[PerformanceMonitoringBalloon] [Init()]  canvas.Width = {canvas.Width}, canvas.Height = {canvas.Height}");

            cancelTokenSource = new CancellationTokenSource();
            // A background thread, so it does not keep the process alive on exit. It blocks in a
            // native wait and ends only when terminateEvent is signalled, the wait fails or an
            // exception is thrown.
            new Thread(MonitorRegChange) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 第一次 启动检查 数据
        /// </summary>
        /// <returns></returns>
        private void InitCheckReg()
        {
            // Applies the stored configuration once, here at start and again on every ShowWindow.
            // Nothing changes when the value is empty, fails to parse, or lacks the text FPS. The
            // FPS test is a plain substring check on the raw string.
            string regStr = RegistryHelper.Instance.GetPerformMonitorDBData();
            LogHelper.Log($"[PerformanceMonitoringBalloon] [InitCheckReg]  regStr = {regStr}");
            if (!string.IsNullOrEmpty(regStr))
            {
                PerformMonitorData jsonData = JsonHelper.StringToObject<PerformMonitorData>(regStr);
                if (jsonData != null && regStr.Contains("FPS"))
                {
                    UpdateViewStatus(jsonData);
                }
            }
        }

        //暂时 模拟初始化 数据
        private PerformanceMonitoringInfo getTestInfo()
        {
            // Literal placeholder readings. UpdateViewData appends a unit to each metric string,
            // so GPU_Clock "0.36" becomes "0.36GHz" and CPU_Usage "15" becomes "15%".
            var data = new PerformanceMonitoringInfo()
            {
                FPS = "0",
                GPU_Clock = "0.36",
                GPU_Usage = "16",
                GPU_Temperature = "60",
                GPU_Power = "23",
                GPU_FanSpeed = "2530",
                GPU_Mem_Usage = "9",
                CPU_Clock = "1.44",
                CPU_Usage = "15",
                CPU_Temperature = "64",
                CPU_Power = "26",
                CPU_FanSpeed = "2554",
                DRAM_Clock = "4.80",
                DRAM_Usage = "64",
                // 配置项 参数
                Orientation = 1,// 左上角垂直
                Location = 0,
                FontSize = 20
            };
            return data;
        }

        //测试按钮，用于测试数据显示
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Turns on every show flag, reloads the placeholder readings and flips Orientation
            // between 1 and 0 on each click, then recomputes spacing. Visibility comes from the
            // SpecialTextShow call inside UpdateViewData; the background and position are not
            // refreshed here.
            monitoringModel.PM_Show_FPS = true;
            monitoringModel.PM_GPU_Show_Usage = true;
            monitoringModel.PM_GPU_Show_Temperature = true;
            monitoringModel.PM_GPU_Show_Clock = true;
            monitoringModel.PM_GPU_Show_FanSpeed = true;
            monitoringModel.PM_GPU_Show_Power = true;
            monitoringModel.PM_GPU_Show_Mem_Usage = true;
            monitoringModel.PM_CPU_Show_Usage = true;
            monitoringModel.PM_CPU_Show_Temperature = true;
            monitoringModel.PM_CPU_Show_Clock = true;
            monitoringModel.PM_CPU_Show_FanSpeed = true;
            monitoringModel.PM_CPU_Show_Power = true;
            monitoringModel.PM_DRAM_Show_Clock = true;
            monitoringModel.PM_DRAM_Show_Usage = true;

            UpdateViewData(getTestInfo());

            if (test == 0)
            {
                monitoringModel.Orientation = 1;
                test = 1;
            }
            else if (test == 1)
            {
                monitoringModel.Orientation = 0;
                test = 0;
            }
            UpdateViewSpace();
        }
        /// <summary>
        /// Parity state for Button_Click: 0 means the next click sets Orientation 1, and 1 means it
        /// sets Orientation 0.
        /// </summary>
        int test = 0;

        /// <summary>
        /// 更新 间隔值
        /// </summary>
        private void UpdateViewSpace()
        {
            //处理 间隔
            Thickness flagPadding = new Thickness(5, 0, 0, 0);
            // These defaults apply when Location or Orientation is neither 0 nor 1, or when
            // FontSize is not 9, 20 or 48. Each branch overwrites only the values that differ.
            // flagPadding becomes base_group's margin and flagMargin the margin of the three
            // hardware groups. titleMargin sets the gap after each title, t1_t2_Padding each
            // group's inner padding, and tt_Margin the whole panel's padding.
            Thickness flagMargin = new Thickness(5, 0, 0, 0);
            Thickness titleMargin = new Thickness(0, 0, 4, 0);// 标题的 边距
            Thickness tt_Margin = new Thickness(20, 0, 0, 0);
            Thickness t1_t2_Padding = new Thickness(20, 0, 0, 0);
            //左上角
            if (monitoringModel.Location == 0)
            {
                // 水平 
                if (monitoringModel.Orientation == 0)
                {
                    // Top-left with Orientation 0, where the groups sit in one row. The left
                    // margin of each group grows with size (0, 4 and 10 units) to separate
                    // neighbours, and the title gap grows 4, 6, 8.
                    if (monitoringModel.FontSize == 9)
                    {
                        titleMargin = new Thickness(0, 0, 4, 0);
                        flagMargin = new Thickness(0, 0, 0, 0);
                    }
                    else if (monitoringModel.FontSize == 20)
                    {
                        titleMargin = new Thickness(0, 0, 6, 0);
                        flagMargin = new Thickness(4, 0, 0, 0);
                    }
                    else if (monitoringModel.FontSize == 48)
                    {
                        titleMargin = new Thickness(0, 0, 8, 0);
                        flagMargin = new Thickness(10, 0, 0, 0);
                    }
                    // Shared by every size in this layout: 3 units of top padding inside each
                    // group and 50 units of padding on the right of the whole panel.
                    t1_t2_Padding = new Thickness(20, 3, 0, 0);
                    tt_Margin = new Thickness(0, 0, 50, 0);
                }
                else if (monitoringModel.Orientation == 1)
                {
                    // Orientation 1, where the groups stack. The gap between groups is a 5-unit
                    // top margin for every size, and only the title gap (4, 6, 8) varies.
                    if (monitoringModel.FontSize == 9)
                    {
                        flagMargin = new Thickness(0, 5, 0, 0);
                        titleMargin = new Thickness(0, 0, 4, 0);
                    }
                    else if (monitoringModel.FontSize == 20)
                    {
                        flagMargin = new Thickness(0, 5, 0, 0);
                        titleMargin = new Thickness(0, 0, 6, 0);
                    }
                    else if (monitoringModel.FontSize == 48)
                    {
                        flagMargin = new Thickness(0, 5, 0, 0);
                        titleMargin = new Thickness(0, 0, 8, 0);
                    }
                    // base_group loses its default 5-unit left margin, so the FPS row lines up
                    // with the stacked groups below it.
                    flagPadding = new Thickness(0, 0, 0, 0);
                    t1_t2_Padding = new Thickness(20, 0, 30, 0);
                    tt_Margin = new Thickness(0, 0, 0, 0);
                }
                // Left alignment for the top-left position. The right-hand branch uses Right
                // instead, so the groups hug the side nearest their screen corner.
                base_group.HorizontalAlignment = CPU_group.HorizontalAlignment = GPU_group.HorizontalAlignment = DRAM_group.HorizontalAlignment = HorizontalAlignment.Left;
            }
            else if (monitoringModel.Location == 1)// 右上角
            {
                // 水平 
                if (monitoringModel.Orientation == 0)
                {
                    // Mirror of the top-left row layout. Group spacing moves to the right margin
                    // (0, 4, 10), and the inner padding moves to the right side (20).
                    if (monitoringModel.FontSize == 9)
                    {
                        titleMargin = new Thickness(0, 0, 4, 0);
                        flagMargin = new Thickness(0, 0, 0, 0);
                    }
                    else if (monitoringModel.FontSize == 20)
                    {
                        titleMargin = new Thickness(0, 0, 6, 0);
                        flagMargin = new Thickness(0, 0, 4, 0);
                    }
                    else if (monitoringModel.FontSize == 48)
                    {
                        titleMargin = new Thickness(0, 0, 8, 0);
                        flagMargin = new Thickness(0, 0, 10, 0);
                    }
                    t1_t2_Padding = new Thickness(0, 3, 20, 0);
                    // 80 units of left padding on the whole panel in the right-hand row layout,
                    // where the left-hand row layout uses 50 on the right.
                    tt_Margin = new Thickness(80, 0, 0, 0);
                }
                else if (monitoringModel.Orientation == 1)
                {
                    if (monitoringModel.FontSize == 9)
                    {
                        flagMargin = new Thickness(0, 5, 0, 0);
                        titleMargin = new Thickness(0, 0, 4, 0);
                    }
                    else if (monitoringModel.FontSize == 20)
                    {
                        flagMargin = new Thickness(0, 5, 0, 0);
                        titleMargin = new Thickness(0, 0, 6, 0);
                    }
                    else if (monitoringModel.FontSize == 48)
                    {
                        flagMargin = new Thickness(0, 5, 0, 0);
                        titleMargin = new Thickness(0, 0, 8, 0);
                    }
                    flagPadding = new Thickness(0, 0, 0, 0);
                    // The right-hand stacked layout pads each group 50 units on the left and 20 on
                    // the right.
                    t1_t2_Padding = new Thickness(50, 0, 20, 0);
                    tt_Margin = new Thickness(0, 0, 0, 0);
                }

                base_group.HorizontalAlignment = CPU_group.HorizontalAlignment = GPU_group.HorizontalAlignment = DRAM_group.HorizontalAlignment = HorizontalAlignment.Right;
            }

            // All values are applied in one place, so a case that no branch matched still leaves
            // the defaults above in effect.
            base_group.Margin = flagPadding;
            CPU_group.Margin = GPU_group.Margin = DRAM_group.Margin = flagMargin;
            FPS_title.Margin = GPU_Title.Margin = CPU_Title.Margin = DRAM_title.Margin = titleMargin;
            base_group.Padding = CPU_group.Padding = GPU_group.Padding = DRAM_group.Padding = t1_t2_Padding;
            rootGridTips.Padding = tt_Margin;
            // Fixed row height per size: 9 gives 18, 20 gives 24, and 48 or any other value gives
            // 30. The same height goes to all four groups so their rows align.
            int topHeight = 30;
            if (monitoringModel.FontSize == 9)
            {
                topHeight = 18;
            }
            else if (monitoringModel.FontSize == 20)
            {
                topHeight = 24;
            }
            else if (monitoringModel.FontSize == 48)
            {
                topHeight = 30;

            }
            base_group.Height = CPU_group.Height = GPU_group.Height = DRAM_group.Height = topHeight;
        }

        /// <summary>
        /// 对数据 是否显示 特殊判断
        /// </summary>
        private void SpecialTextShow()
        {
            //1. FPS  ,显示内容 是FPS,  对应 Data 模块。 这种 都叫显示项
            if (!monitoringModel.PM_Show_FPS)
            {
                // A group is collapsed only when every one of its show flags is false, so a single
                // enabled metric keeps the whole group box visible. FPS has just one flag.
                base_group.Visibility = Visibility.Collapsed;
            }
            else
            {
                base_group.Visibility = Visibility.Visible;
            }
            //2. GPU 显示项,   对象显示Data 显示框，
            if (!monitoringModel.PM_GPU_Show_Usage && !monitoringModel.PM_GPU_Show_Temperature && !monitoringModel.PM_GPU_Show_Clock && !monitoringModel.PM_GPU_Show_FanSpeed && !monitoringModel.PM_GPU_Show_Power && !monitoringModel.PM_GPU_Show_Mem_Usage)
            {
                // Six GPU flags decide this, including the one for memory usage.
                GPU_group.Visibility = Visibility.Collapsed;
            }
            else
            {
                GPU_group.Visibility = Visibility.Visible;
            }

            //3. CPU 显示项，  和Data 显示对象
            if (!monitoringModel.PM_CPU_Show_Usage && !monitoringModel.PM_CPU_Show_Temperature && !monitoringModel.PM_CPU_Show_Clock && !monitoringModel.PM_CPU_Show_FanSpeed && !monitoringModel.PM_CPU_Show_Power)
            {
                // Five CPU flags decide this. PM_CPU_Show_Power may already have been forced off
                // by IsNeedHideCPU_Power.
                CPU_group.Visibility = Visibility.Collapsed;
            }
            else
            {
                CPU_group.Visibility = Visibility.Visible;
            }
            //4. DRAM
            if (!monitoringModel.PM_DRAM_Show_Clock && !monitoringModel.PM_DRAM_Show_Usage)
            {
                // The memory group depends only on its clock and usage flags.
                DRAM_group.Visibility = Visibility.Collapsed;
            }
            else
            {
                DRAM_group.Visibility = Visibility.Visible;
            }
        }
        #endregion
        
        #region 界面 数据

        /// <summary>
        /// 更新界面的 数据
        /// </summary>
        /// <param name="infos"></param>
        public void UpdateViewData(PerformanceMonitoringInfo infos)
        {
            // Runs synchronously on the UI thread, so callers on the registry thread or a pool
            // thread block until it finishes. Visibility is refreshed first. Each reading then
            // becomes an empty string when missing, or the value plus its unit; for example,
            // GPU_Usage "16" gives "16%".
            Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    SpecialTextShow();

                    //GPU 的相关数据
                    monitoringModel.PM_GPUData_Usage = string.IsNullOrEmpty(infos.GPU_Usage) ? "" : infos.GPU_Usage + "%";

                    monitoringModel.PM_GPUData_Temperature = string.IsNullOrEmpty(infos.GPU_Temperature) ? "" : infos.GPU_Temperature + "°C";
                    // Temperature colour bands: above 75 up to 85 is orange, above 85 is red, and
                    // anything else is white. So 75 stays white, 80 turns orange and 86 turns red.
                    // The text must parse as an integer: "60.5" throws, the catch logs it, and
                    // every assignment after this point in the pass is skipped.
                    if (!string.IsNullOrEmpty(infos.GPU_Temperature))
                    {
                        int value = int.Parse(infos.GPU_Temperature);
                        if (value > 75 && value <= 85)
                        {
                            Color color = Color.FromArgb(255, 253, 158, 9);//FD9E09
                            this.GPU_Temperature.Foreground = new SolidColorBrush(color);
                        }
                        else if (value > 85)
                        {
                            Color color = Color.FromArgb(255, 255, 43, 71);//FF2B47
                            this.GPU_Temperature.Foreground = new SolidColorBrush(color);
                        }
                        else
                        {
                            this.GPU_Temperature.Foreground = Brushes.White;
                        }
                    }

                    // GPU_Clock arrives with up to two decimals and gets a GHz suffix. Fan speed
                    // gets RPM, memory usage gets %, and power gets W.
                    monitoringModel.PM_GPUData_Clock = string.IsNullOrEmpty(infos.GPU_Clock) ? "" : infos.GPU_Clock+ "GHz";
                    monitoringModel.PM_GPUData_FanSpeed = string.IsNullOrEmpty(infos.GPU_FanSpeed) ? "" : infos.GPU_FanSpeed + "RPM";
                    monitoringModel.PM_GPUData_Mem_Usage = string.IsNullOrEmpty(infos.GPU_Mem_Usage) ? "" : infos.GPU_Mem_Usage + "%";
                    monitoringModel.PM_GPUData_Power = string.IsNullOrEmpty(infos.GPU_Power) ? "" : infos.GPU_Power + "W";

                    // CPU 的相关数据
                    monitoringModel.PM_CPUData_Usage = string.IsNullOrEmpty(infos.CPU_Usage) ? "" : infos.CPU_Usage + "%";

                    monitoringModel.PM_CPUData_Temperature = string.IsNullOrEmpty(infos.CPU_Temperature) ? "" : infos.CPU_Temperature + "°C";
                    // Same bands and integer rule as the GPU temperature. A parse failure here
                    // leaves the CPU clock, fan, power and memory texts from the previous pass on
                    // screen.
                    if (!string.IsNullOrEmpty(infos.CPU_Temperature))
                    {
                        int value = int.Parse(infos.CPU_Temperature);
                        if (value > 75 && value <= 85)
                        {
                            Color color = Color.FromArgb(255, 253, 158, 9);
                            this.CPU_Temperature.Foreground = new SolidColorBrush(color);
                        }
                        else if (value > 85)
                        {
                            Color color = Color.FromArgb(255, 255, 43, 71);
                            this.CPU_Temperature.Foreground = new SolidColorBrush(color);
                        }
                        else
                        {
                            this.CPU_Temperature.Foreground = Brushes.White;
                        }
                    }

                    monitoringModel.PM_CPUData_Clock = string.IsNullOrEmpty(infos.CPU_Clock) ? "" : infos.CPU_Clock + "GHz";
                    monitoringModel.PM_CPUData_FanSpeed = string.IsNullOrEmpty(infos.CPU_FanSpeed) ? "" : infos.CPU_FanSpeed + "RPM";
                    monitoringModel.PM_CPUData_Power = string.IsNullOrEmpty(infos.CPU_Power) ? "" : infos.CPU_Power + "W";

                    // 内存DRAM
                    monitoringModel.PM_DRAMData_Clock = string.IsNullOrEmpty(infos.DRAM_Clock) ? "" : infos.DRAM_Clock + "MHz";

                    // Memory usage as a percentage. The DRAM clock above uses an MHz suffix,
                    // unlike the GHz used for the CPU and GPU clocks.
                    monitoringModel.PM_DRAMData_Usage = string.IsNullOrEmpty(infos.DRAM_Usage) ? "" : infos.DRAM_Usage + "%";
                    // Memory usage is coloured with the same 75 and 85 thresholds as the
                    // temperatures, applied to the percentage value.
                    if (!string.IsNullOrEmpty(infos.DRAM_Usage))
                    {
                        int value = int.Parse(infos.DRAM_Usage);
                        if (value > 75 && value <= 85)
                        {
                            Color color = Color.FromArgb(255, 253, 158, 9);
                            this.DRAM_Usage.Foreground = new SolidColorBrush(color);
                        }
                        else if (value > 85)
                        {
                            Color color = Color.FromArgb(255, 255, 43, 71);
                            this.DRAM_Usage.Foreground = new SolidColorBrush(color);
                        }
                        else
                        {
                            this.DRAM_Usage.Foreground = Brushes.White;
                        }
                    }
                }
                catch (Exception ee)
                {
                    LogHelper.Log("[PerformanceMonitoringBalloon] [UpdateViewData] havae exception =  " + ee.Message + ".");
                }
            }));
        }

        /// <summary>
        /// Asks the plugin whether CPU power should be hidden. The reply must be JSON with an
        /// integer "ret", and any value above 0 means hide. A failed call, a missing property, a
        /// non-integer value or any exception yields false, so the configuration flag alone then
        /// governs the power reading.
        /// </summary>
        private bool IsNeedHideCPU_Power()
        {
            try
            {
                bool ret = false;
                string model = string.Empty;
                if (PluginDll.Instance.InvokePlugin("IsNeedHideCPU_Power", "", ref model))
                {
                    var jsonData = (System.Text.Json.JsonElement)System.Text.Json.JsonSerializer.Deserialize(model, typeof(System.Text.Json.JsonElement));
                    int regRet = jsonData.GetProperty("ret").GetInt32();
                    LogHelper.Log($"[App] [IsNeedHideCPU_Power] ret = {regRet}");
                    if (regRet > 0)
                    {
                        ret = true;
                    }
                }
                return ret;
            }
            catch (Exception ee)
            {
                LogHelper.Log("[PerformanceMonitoringBalloon] [IsNeedHideCPU_Power] havae exception =  " + ee.Message + ".");
            }
            return false;
        }

        /// <summary>
        /// Called from InitCheckReg on the caller's thread and from MonitorRegChange on the
        /// registry thread. Model properties are set on that thread, while window elements are
        /// touched only inside the Dispatcher.Invoke below. Each configuration flag maps to true
        /// only when it equals exactly 1; 0, 2 or any other value hides the metric.
        /// </summary>
        private void UpdateViewStatus(PerformMonitorData data)
        {
            try
            {
                LogHelper.Log($"[UpdateViewStatus]  更新各个原素的显示状态,和style ");
                //1. FPS  ,显示内容 是FPS,  对应 Data 模块。 这种 都叫显示项
                monitoringModel.PM_Show_FPS = data.FPS == 1 ? true : false;
                //2. GPU 显示项,   对象显示Data 显示框，
                monitoringModel.PM_GPU_Show_Usage = data.GPU.Usage == 1 ? true : false;
                monitoringModel.PM_GPU_Show_Temperature = data.GPU.Temperature == 1 ? true : false;
                monitoringModel.PM_GPU_Show_Clock = data.GPU.Clock == 1 ? true : false;
                monitoringModel.PM_GPU_Show_FanSpeed = data.GPU.FanSpeed == 1 ? true : false;
                monitoringModel.PM_GPU_Show_Power = data.GPU.Power == 1 ? true : false;
                monitoringModel.PM_GPU_Show_Mem_Usage = data.GPU.Mem_Usage == 1 ? true : false;

                //3. CPU 显示项，  和Data 显示对象
                monitoringModel.PM_CPU_Show_Usage = data.CPU.Usage == 1 ? true : false;
                monitoringModel.PM_CPU_Show_Temperature = data.CPU.Temperature == 1 ? true : false;
                monitoringModel.PM_CPU_Show_Clock = data.CPU.Clock == 1 ? true : false;
                monitoringModel.PM_CPU_Show_FanSpeed = data.CPU.FanSpeed == 1 ? true : false;
                // CPU power needs two things: the configuration flag set to 1, and the plugin not
                // asking to hide it. The plugin is consulted only when the flag is 1.
                if (data.CPU.Power == 1)
                {
                    if (IsNeedHideCPU_Power())
                    {
                        monitoringModel.PM_CPU_Show_Power = false;
                    }
                    else
                    {
                        monitoringModel.PM_CPU_Show_Power = true;
                    }
                }
                else
                {
                    monitoringModel.PM_CPU_Show_Power = false;
                }
                LogHelper.Log($"[UpdateViewStatus]  PM_CPU_Show_Power = {monitoringModel.PM_CPU_Show_Power} ");
                //4. DRAM
                monitoringModel.PM_DRAM_Show_Usage = data.MEM.Usage == 1 ? true : false;
                monitoringModel.PM_DRAM_Show_Clock = data.MEM.Clock == 1 ? true : false;

                // Layout settings are copied as they are. FontSize goes through the model setter,
                // which raises anything below 18 to 20.
                monitoringModel.Orientation = data.Orientation;
                monitoringModel.Location = data.Location;
                monitoringModel.FontSize = data.FontSize;

                Dispatcher.Invoke(() =>
                {
                    // The configuration size acts as a selector, not as the window font: 9 maps to
                    // 9, 20 to 11 and 48 to 13. Any other value leaves Window.FontSize unchanged.
                    if (monitoringModel.FontSize == 9)
                    {
                        FontSize = 9;
                    }
                    else if (monitoringModel.FontSize == 20)
                    {
                        FontSize = 11;// 12.7 to 整数11
                    }
                    else if (monitoringModel.FontSize == 48)
                    {
                        FontSize = 13;// 22 to 整数13
                    }
                    
                    // Visibility, spacing and background are applied before the panel is
                    // repositioned, because ChangeLocation measures rootGridTips.ActualWidth.
                    SpecialTextShow();
                    UpdateViewSpace();
                    UpdateBackground();
                    // Queued through Utils.DelayWork instead of being called inline, because
                    // ActualWidth reflects the new spacing and font only after a layout pass.
                    Utils.DelayWork(ChangeLocation, 10);
                });
            }
            catch (Exception ee)
            {
                LogHelper.Log("[PerformanceMonitoringBalloon] [UpdateViewShowOrHide] PerformMonitorData  havae exception =  " + ee.Message + ".");
            }
        }

        /// <summary>
        /// 修改显示的位置，左上角，和右上角
        /// </summary>
        private void ChangeLocation()
        {
            // Removes every child from TipsCanvas and re-adds rootGridTips 3 units from the top.
            // Location 0 sets left to 3; Location 1 right-aligns the panel, so a 1920-wide screen
            // and a 300-wide panel give 1920 − 300 − 3 = 1617. With any other Location the panel
            // is removed and not added back.
            TipsCanvas.Children.Clear();
            LogHelper.Log($" ChangeLocation PrimaryScreenWidth = {SystemParameters.PrimaryScreenWidth}  Location = {monitoringModel.Location}. ActualHeight = {rootGridTips.ActualHeight}");
            Canvas.SetTop(rootGridTips, 3);
            if (monitoringModel.Location == 0)
            {
                Canvas.SetLeft(rootGridTips, 3);
                TipsCanvas.Children.Add(rootGridTips);
            }
            else if (monitoringModel.Location == 1)
            {
                LogHelper.Log($" ChangeLocation PrimaryScreenWidth = {SystemParameters.PrimaryScreenWidth}    this.Width = {this.Width}. left = {SystemParameters.PrimaryScreenWidth - rootGridTips.ActualWidth - 3}");
                Canvas.SetLeft(rootGridTips, SystemParameters.PrimaryScreenWidth - rootGridTips.ActualWidth - 3);
                TipsCanvas.Children.Add(rootGridTips);
            }
        }

        /// <summary>
        /// All five stops share one colour and differ only in alpha. The colour is about 85% opaque
        /// (216) up to offset 0.78, 80% (204) at 0.84, and nearly transparent (1) at the end, so
        /// the backdrop fades out on the far side. No StartPoint or EndPoint is set, so WPF runs
        /// the gradient along its default diagonal from top-left to bottom-right.
        /// </summary>
        private LinearGradientBrush GetLeftHorizontalBrash()
        {
            LinearGradientBrush brash = new LinearGradientBrush();
            GradientStop gradientStop1 = new GradientStop();//创建第1个偏移点
            gradientStop1.Offset = 0;//设置偏移位置
            gradientStop1.Color = Color.FromArgb(216, 25, 29, 35);//设置偏移点的颜色（则该处颜色会延伸到下一个偏移点）
            brash.GradientStops.Add(gradientStop1);//将创建好的偏移点添加到线性渐变画刷的
            GradientStop gradientStop2 = new GradientStop();//创建第2个偏移点
            gradientStop2.Offset = 0.4;//设置偏移位置
            gradientStop2.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop2);
            GradientStop gradientStop3 = new GradientStop();//创建第3个偏移点
            gradientStop3.Offset = 0.78;//设置偏移位置
            gradientStop3.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop3);
            GradientStop gradientStop4 = new GradientStop();//创建第4个偏移点
            gradientStop4.Offset = 0.84;//设置偏移位置
            gradientStop4.Color = Color.FromArgb(204, 25, 29, 35);
            brash.GradientStops.Add(gradientStop4);
            GradientStop gradientStop5 = new GradientStop();//创建第5个偏移点
            gradientStop5.Offset = 1;//设置偏移位置
            gradientStop5.Color = Color.FromArgb(1, 25, 29, 35);
            brash.GradientStops.Add(gradientStop5);
            return brash;
        }
        /// <summary>
        /// Same fade as the left row brush, but the opaque part ends at 0.65 and the 80% stop sits
        /// at 0.72 instead of 0.84.
        /// </summary>
        private LinearGradientBrush GetLeftVerticalBrash()
        {
            LinearGradientBrush brash = new LinearGradientBrush();
            GradientStop gradientStop1 = new GradientStop();//创建第1个偏移点
            gradientStop1.Offset = 0;//设置偏移位置
            gradientStop1.Color = Color.FromArgb(216, 25, 29, 35);//设置偏移点的颜色（则该处颜色会延伸到下一个偏移点）
            brash.GradientStops.Add(gradientStop1);//将创建好的偏移点添加到线性渐变画刷的
            GradientStop gradientStop2 = new GradientStop();//创建第2个偏移点
            gradientStop2.Offset = 0.3;//设置偏移位置
            gradientStop2.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop2);
            GradientStop gradientStop3 = new GradientStop();//创建第3个偏移点
            gradientStop3.Offset = 0.65;//设置偏移位置
            gradientStop3.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop3);
            GradientStop gradientStop4 = new GradientStop();//创建第4个偏移点
            gradientStop4.Offset = 0.72;//设置偏移位置
            gradientStop4.Color = Color.FromArgb(204, 25, 29, 35);
            brash.GradientStops.Add(gradientStop4);
            GradientStop gradientStop5 = new GradientStop();//创建第5个偏移点
            gradientStop5.Offset = 1;//设置偏移位置
            gradientStop5.Color = Color.FromArgb(1, 25, 29, 35);
            brash.GradientStops.Add(gradientStop5);
            return brash;
        }

        /// <summary>
        /// Mirror image for the right side. The brush is nearly transparent at offset 0 and 80%
        /// opaque at 0.15, then fully backed (216) from 0.28 to the end, so the fade faces the
        /// middle of the screen.
        /// </summary>
        private LinearGradientBrush GetRightHorizontalBrash()
        {
            LinearGradientBrush brash = new LinearGradientBrush();
            GradientStop gradientStop1 = new GradientStop();//创建第1个偏移点
            gradientStop1.Offset = 0;//设置偏移位置
            gradientStop1.Color = Color.FromArgb(1, 25, 29, 35);//设置偏移点的颜色（则该处颜色会延伸到下一个偏移点）
            brash.GradientStops.Add(gradientStop1);//将创建好的偏移点添加到线性渐变画刷的
            GradientStop gradientStop2 = new GradientStop();//创建第2个偏移点
            gradientStop2.Offset = 0.15;//设置偏移位置
            gradientStop2.Color = Color.FromArgb(204, 25, 29, 35);
            brash.GradientStops.Add(gradientStop2);
            GradientStop gradientStop3 = new GradientStop();//创建第3个偏移点
            gradientStop3.Offset = 0.28;//设置偏移位置
            gradientStop3.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop3);
            GradientStop gradientStop4 = new GradientStop();//创建第4个偏移点
            gradientStop4.Offset = 0.6;//设置偏移位置
            gradientStop4.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop4);
            GradientStop gradientStop5 = new GradientStop();//创建第5个偏移点
            gradientStop5.Offset = 1;//设置偏移位置
            gradientStop5.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop5);
            return brash;
        }
        /// <summary>
        /// Right-side stacked variant: a transparent start, 80% at 0.28, and 216 from 0.33 to 1.
        /// </summary>
        private LinearGradientBrush GetRightVerticalBrash()
        {
            LinearGradientBrush brash = new LinearGradientBrush();
            GradientStop gradientStop1 = new GradientStop();//创建第1个偏移点
            gradientStop1.Offset = 0;//设置偏移位置
            gradientStop1.Color = Color.FromArgb(1, 25, 29, 35);//设置偏移点的颜色（则该处颜色会延伸到下一个偏移点）
            brash.GradientStops.Add(gradientStop1);//将创建好的偏移点添加到线性渐变画刷的
            GradientStop gradientStop2 = new GradientStop();//创建第2个偏移点
            gradientStop2.Offset = 0.28;//设置偏移位置
            gradientStop2.Color = Color.FromArgb(204, 25, 29, 35);
            brash.GradientStops.Add(gradientStop2);
            GradientStop gradientStop3 = new GradientStop();//创建第3个偏移点
            gradientStop3.Offset = 0.33;//设置偏移位置
            gradientStop3.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop3);
            GradientStop gradientStop4 = new GradientStop();//创建第4个偏移点
            gradientStop4.Offset = 0.69;//设置偏移位置
            gradientStop4.Color = Color.FromArgb(216, 25, 29, 35);
            brash.GradientStops.Add(gradientStop4);
            GradientStop gradientStop5 = new GradientStop();//创建第5个偏移点
            gradientStop5.Offset = 1;//设置偏移位置
            gradientStop5.Color = Color.FromArgb(216, 25, 29, 35);//其实可以随便设一个颜色，因为已经到偏移结束点了，只是为了方便理解，所以也设为和前面一样措施例子的颜色
            brash.GradientStops.Add(gradientStop5);
            return brash;
        }

        /// <summary>
        /// 更新界面背景显示
        /// </summary>
        private void UpdateBackground()
        {
            // Exactly one of HorizontalBackground and VerticalBackground gets a gradient, and the
            // other is set to fully transparent white; Orientation decides which. Location picks
            // the left or right gradient set. Location or Orientation values other than 0 and 1
            // leave both brushes as they were.
            if (monitoringModel.Location == 0)
            {
                LogHelper.Log($"[UpdateBackground] 左上角显示 .");
                if (this.monitoringModel.Orientation == 0)
                {
                    //垂直边框
                    this.monitoringModel.VerticalBackground = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                    //水平边框
                    string imgStr = "pm_horizontal_bg_normal.png";
                    if (monitoringModel.FontSize == 9)
                    {
                        imgStr = "pm_horizontal_bg_small.png";
                    }
                    else if (monitoringModel.FontSize == 20)
                    {
                        imgStr = "pm_horizontal_bg_normal.png";
                    }
                    else if (monitoringModel.FontSize == 48)
                    {
                        imgStr = "pm_horizontal_bg_big.png";
                    }
                    ImageBrush imgBrsh = new ImageBrush();
                    imgBrsh.ImageSource = new BitmapImage(new Uri("pack://application:,,,/images/" + imgStr));
                    this.monitoringModel.HorizontalBackground = GetLeftHorizontalBrash();
                    imgBrsh.Freeze(); //同样是进行冻结以优化内存占用
                }
                else if (this.monitoringModel.Orientation == 1)
                {
                    //水平边框
                    this.monitoringModel.HorizontalBackground = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                    string imgStr = "pm_vertical_bg_normal.png";
                    if (monitoringModel.FontSize == 9)
                    {
                        imgStr = "pm_vertical_bg_small.png";
                    }
                    else if (monitoringModel.FontSize == 20)
                    {
                        imgStr = "pm_vertical_bg_normal.png";
                    }
                    else if (monitoringModel.FontSize == 48)
                    {
                        imgStr = "pm_vertical_bg_big.png";
                    }
                    ImageBrush imgBrsh = new ImageBrush();
                    imgBrsh.ImageSource = new BitmapImage(new Uri("pack://application:,,,/images/" + imgStr));
                    this.monitoringModel.VerticalBackground = GetLeftVerticalBrash();
                    imgBrsh.Freeze(); //同样是进行冻结以优化内存占用
                }
            }
            else if (monitoringModel.Location == 1) {
                LogHelper.Log($"[UpdateBackground] 右上角显示 .");
                ImageBrush imgBrsh = new ImageBrush();
                imgBrsh.ImageSource = new BitmapImage(new Uri("pack://application:,,,/images/pm_right_bg.png"));
                if (this.monitoringModel.Orientation == 0)
                {
                    //垂直边框
                    this.monitoringModel.VerticalBackground = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                    //水平边框
                    this.monitoringModel.HorizontalBackground = GetRightHorizontalBrash();
                }
                else if (this.monitoringModel.Orientation == 1)
                {
                    //水平边框
                    this.monitoringModel.HorizontalBackground = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                    //垂直边框
                    this.monitoringModel.VerticalBackground = GetRightVerticalBrash(); 
                }
                imgBrsh.Freeze(); //同样是进行冻结以优化内存占用
            }
        }
        #endregion

        #region  外部调用接口

        /// <summary>
        /// 隐藏 ui
        /// </summary>
        public void HideWindow()
        {
            // Shrinks rootGrid to 1×1 rather than hiding the window, so the window and its handle
            // stay alive for ShowWindow. The tips panel is collapsed and the FPS text goes back to
            // the placeholder. The hardware timer is stopped and dropped, so the next ShowWindow
            // builds a new one.
            rootGrid.Width = 1;//不能设置单独管理RootGrid
            rootGrid.Height = 1;
            Utils.CleanTrayMemory();
            rootGridTips.Visibility = Visibility.Collapsed;
            if (monitoringModel != null)
            {
                monitoringModel.PM_Data_FPS = defaultFpsValue;
            }

            if (Timer_UpdateHwInfo != null)
            {
                Timer_UpdateHwInfo.Stop();
                Timer_UpdateHwInfo = null;
            }
        }

        /// <summary>
        /// 显示 ui
        /// </summary>
        public void ShowWindow(bool isAIwindow)
        {
            LogHelper.Log($"[PerformanceMonitoringBalloon] [ShowWindow] satrt ...");
            // Reasserts Topmost and the origin on every call, and resets FPS so that a stale
            // reading is not shown before the first tick.
            Topmost = true;
            rootGrid.Visibility = Visibility.Visible;
            Left = 0;
            Top = 0;
            if (monitoringModel != null)
            {
                monitoringModel.PM_Data_FPS = defaultFpsValue;
            }
            rootGridTips.Visibility = Visibility.Visible;
            bool isInit = false;
            EventHandler sizeOnLayout = null;
            // Each call adds a handler that acts on its first layout pass and then removes itself.
            // Sizing waits for layout because rootGridTips.ActualHeight is 0 before it.
            rootGrid.LayoutUpdated += sizeOnLayout = (s, e) => {
                if (!isInit)
                {
                    rootGrid.LayoutUpdated -= sizeOnLayout;
                    LogHelper.Log($" ShowWindow set rootGrid size  isAIwindow = {isAIwindow}");
                    // isAIwindow keeps the full screen for the detection layer. Otherwise the grid
                    // spans the screen width but is only 5 units taller than the tips panel.
                    if (isAIwindow)
                    {
                        rootGrid.Width = SystemParameters.PrimaryScreenWidth;// 这里需要全屏界面
                        rootGrid.Height = SystemParameters.PrimaryScreenHeight;
                    }
                    else
                    {
                        rootGrid.Width = SystemParameters.PrimaryScreenWidth;// 这里需要全屏界面
                        rootGrid.Height = rootGridTips.ActualHeight + 5;
                    }
                    isInit = true;
                }
            };

            // A timer is created only when none exists, so repeated ShowWindow calls without
            // HideWindow restart the same timer instead of adding a second Tick handler.
            if (Timer_UpdateHwInfo == null)
            {
                Timer_UpdateHwInfo = new DispatcherTimer();
                Timer_UpdateHwInfo.Interval = TimeSpan.FromSeconds(1);// 1秒时间显示一次
                Timer_UpdateHwInfo.Tick += Timer_UpdateHwInfo_Tick;
            }

            Timer_UpdateHwInfo?.Start();
            // Re-applies the stored configuration on every show, this time from the UI thread.
            InitCheckReg();
        }

        #region 调用中台 信息，fps  gpu  cpu 实时数据
        /// <summary>
        /// Null while the overlay is hidden. ShowWindow creates it, HideWindow stops and clears it,
        /// and Window_Closed stops it.
        /// </summary>
        DispatcherTimer Timer_UpdateHwInfo;
        /// <summary>
        /// fps 取值一秒一次; 硬件数据 五秒一次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_UpdateHwInfo_Tick(object sender, EventArgs e)
        {
            // 轮盘 fps 值
            Task.Run(() =>
            {
                // FPS is fetched on every tick on a pool thread, so the plugin call does not block
                // the UI thread. The reply's "ret" must be a JSON string, and any failure is only
                // logged with its stack trace.
                string model = string.Empty;
                try
                {
                    if (PluginDll.Instance.InvokePlugin("GetFpsForGameTips", "", ref model))
                    {
                        var jsonData = (System.Text.Json.JsonElement)System.Text.Json.JsonSerializer.Deserialize(model, typeof(System.Text.Json.JsonElement));
                        string sFPS = jsonData.GetProperty("ret").GetString();
                        Dispatcher.Invoke(() =>
                        {
                            UpdateFPS(sFPS);
                        });
                    }
                }
                catch (Exception ee)
                {
                    LogHelper.Log("[ShowTips] [GetFpsForGameTips] ：ex = " + ee.StackTrace);
                }
            });

            // 轮盘 硬件实时数据
            lock (locker)
            {
                // Hardware data is fetched only when the counter is 0. The counter runs 0, 1, 2,
                // 3, 4 and wraps to 0 after the fifth increment, so at one tick per second the
                // fetch happens on ticks 1, 6, 11 and so on.
                if (m_updateHwInfo_interval == 0)
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            string model = string.Empty;
                            if (PluginDll.Instance.InvokePlugin("GetMonDataForGameTips", "", ref model))
                            {
                                var receivedData = JsonHelper.StringToObject<GameHardwareInfoChangedReceivedData>(model);
                                // A null parse result ends this fetch quietly, and the previous
                                // readings stay on screen.
                                if (receivedData == null)
                                {
                                    return;
                                }

                                // Formatting and relocation run on the UI thread. The panel is
                                // repositioned because new texts can change its width.
                                Dispatcher.Invoke(() => {
                                    HandleGameHardwareInfoChangedEvent(receivedData);

                                    Utils.DelayWork(ChangeLocation, 10);
                                });
                            }
                        }
                        catch (Exception ee)
                        {
                            LogHelper.Log("[ShowTips] [GetMonDataForGameTips] ：ex = " + ee.StackTrace);
                        }
                    });
                }
                ++m_updateHwInfo_interval;
                if (m_updateHwInfo_interval >= 5)
                {
                    m_updateHwInfo_interval = 0;
                }
            }
        }
        /// <summary>
        /// Tick counter for the hardware fetch, kept between 0 and 4 under locker.
        /// </summary>
        int m_updateHwInfo_interval = 0;
        /// <summary>
        /// Static, so every instance of the window shares this one lock object.
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// Turns the plugin's hardware snapshot into the strings UpdateViewData expects. Clocks are
        /// scaled by 100, rounded to an integer and later divided by 100 again, which keeps two
        /// decimals: CurFreq 1.446 becomes 144.6, rounds to 145, and is shown as "1.45". Only the
        /// first GPU entry is read. With no entry, GPU usage, clock and temperature stay -1, and
        /// GPU fan, power and memory stay 0.
        /// </summary>
        private void HandleGameHardwareInfoChangedEvent(GameHardwareInfoChangedReceivedData hardwareInfo)
        {
            try
            {
                var cpuLoadPercent = hardwareInfo.CPUInfo.LoadPercent;
                var cpuCurFreq = Convert.ToInt32(hardwareInfo.CPUInfo.CurFreq * 100);
                var cpuCurFreqMax = Convert.ToInt32(hardwareInfo.CPUInfo.FreqMax);
                var cpuTemp = Convert.ToInt32(hardwareInfo.CPUInfo.Temperature);

                var gpuLoadPercent = -1;
                var gpuCurFreq = -1;
                var gpuMaxFreq = -1;
                var gpuTemp = -1;
                var dram = hardwareInfo.Dram;

                var vgpu_fan_rpm = 0;
                var vgpu_fan_rpm_max = 0;
                var vgpu_gpu_power = 0;
                var vgpu_gpu_mem_usage = 0;
                if (hardwareInfo.GPUInfo != null && hardwareInfo.GPUInfo.Count > 0)// 有显卡数据时
                {
                    gpuLoadPercent = hardwareInfo.GPUInfo[0].LoadPercent;
                    gpuCurFreq = Convert.ToInt32(hardwareInfo.GPUInfo[0].CurFreq * 100);
                    gpuMaxFreq = Convert.ToInt32(hardwareInfo.GPUInfo[0].FreqMax);
                    gpuTemp = Convert.ToInt32(hardwareInfo.GPUInfo[0].Temperature);

                    vgpu_fan_rpm = hardwareInfo.GPUInfo[0].Fan_Speed;// 转速
                    vgpu_fan_rpm_max = hardwareInfo.GPUInfo[0].Fan_Speed_Max;
                    vgpu_gpu_power = hardwareInfo.GPUInfo[0].Power;// 功率
                    vgpu_gpu_mem_usage = hardwareInfo.GPUInfo[0].Mem_Usage;// 显存
                }

                // 处理 数据
                var vantage_formate_data = new LZ_MSG_DEVICE_INFO()
                {
                    CpuPercent = cpuLoadPercent,
                    CpuFreq = cpuCurFreq,
                    CpuTemperature = cpuTemp,
                    cpu_fan_rpm = hardwareInfo.CPUInfo.Fan_Speed,
                    cpu_fan_rpm_max = hardwareInfo.CPUInfo.Fan_Speed_Max,
                    cpu_power = hardwareInfo.CPUInfo.Power,
                    CpuFreqMax = hardwareInfo.CPUInfo.FreqMax,
                    GpuPrecent = gpuLoadPercent,
                    GpuFreq = gpuCurFreq,
                    GpuFreqMax = gpuMaxFreq,
                    GpuTemperature = gpuTemp,
                    Power = 100,
                    PowerMode = 1,
                    //======
                    gpu_fan_rpm = vgpu_fan_rpm,
                    gpu_fan_rpm_max = vgpu_fan_rpm_max,
                    gpu_power = vgpu_gpu_power,
                    gpu_mem_usage = vgpu_gpu_mem_usage,
                    Dram = dram, // 界面使用数据 是用量 %
                    dram_freq = hardwareInfo.Dram_Freq,
                };

                // 组合成 界面使用的 data数据
                var infoData = new PerformanceMonitoringInfo();
                // The intermediate LZ_MSG_DEVICE_INFO carries fixed Power and PowerMode values;
                // only the fields copied below reach the display.
                infoData.FPS = "66";
                // Dividing by 100d yields a double, so the rounded integer turns back into decimal
                // text, for example 36 becoming "0.36".
                infoData.GPU_Clock = (((float)vantage_formate_data.GpuFreq) / 100d).ToString() ?? "";//Ghz
                infoData.GPU_Usage = vantage_formate_data.GpuPrecent.ToString() ?? "";//%
                infoData.GPU_Temperature = vantage_formate_data.GpuTemperature.ToString() ?? "";//摄氏度
                infoData.GPU_FanSpeed = vantage_formate_data.gpu_fan_rpm.ToString() ?? "";
                // GPU power is divided by 1000 before it is shown with a W suffix. CPU power below
                // is shown as received.
                infoData.GPU_Power = (vantage_formate_data.gpu_power / 1000).ToString() ?? "";
                infoData.GPU_Mem_Usage = vantage_formate_data.gpu_mem_usage.ToString() ?? "";

                infoData.CPU_Clock = (((float)vantage_formate_data.CpuFreq) / 100d).ToString() ?? "";
                infoData.CPU_Usage = vantage_formate_data.CpuPercent.ToString() ?? "";
                infoData.CPU_Temperature = vantage_formate_data.CpuTemperature.ToString() ?? "";
                infoData.CPU_FanSpeed = vantage_formate_data.cpu_fan_rpm.ToString() ?? "";
                infoData.CPU_Power = vantage_formate_data.cpu_power.ToString() ?? "";

                // DRAM frequency and usage pass through unchanged; UpdateViewData colours the
                // usage.
                infoData.DRAM_Clock = vantage_formate_data.dram_freq.ToString() ?? "";
                infoData.DRAM_Usage = vantage_formate_data.Dram.ToString() ?? "";
                // UpdateViewData dispatches to the UI thread itself; here it is already on that
                // thread, so the Invoke runs inline.
                UpdateViewData(infoData);
            }
            catch (Exception ex)
            {
                LogHelper.Log("[App] [HandleGameHardwareInfoChangedEvent] 处理 cpu 和 gpu 实时数据时异常：ex = " + ex.Message);
            }
        }
        /// <summary>
        /// Marshals onto the UI thread. "0" is replaced by the "--" placeholder, and any other
        /// text, including an empty string, is shown as it is.
        /// </summary>
        public void UpdateFPS(string data)
        {
            this.Dispatcher.Invoke(() => {
                if ("0".Equals(data))
                {
                    monitoringModel.PM_Data_FPS = defaultFpsValue;
                }
                else
                {
                    monitoringModel.PM_Data_FPS = data;
                }
            });
            
        }
        /// <summary>
        /// Placeholder FPS text, used when the window is shown or hidden and when the plugin
        /// reports 0.
        /// </summary>
        string defaultFpsValue = "--";
        #endregion

        // 外部接口，初始化窗口，必须是始化程序。为较少耗时，窗口的Width和Height应为1
        public void InitWindow() {
            // Shows the window at 1×1, so its native handle is created and OnSourceInitialized
            // applies the click-through style before anything is visible. ShowWindow later
            // enlarges rootGrid.
            rootGrid.Width = 1;
            rootGrid.Height = 1;
            Show();
        }
        #endregion

        #region 监控注册表修改
        /// <summary>
        /// 监控 注册表修改
        /// </summary>
        private void MonitorRegChange()
        {
            // Runs on the thread started by Init until the terminate event fires, the wait returns
            // anything but 0, the token is cancelled or an exception is thrown. The key is opened
            // for reading with the 64-bit registry view flag.
            IntPtr Hkey = IntPtr.Zero;
            IntPtr regChangeEvent = IntPtr.Zero;
            IntPtr[] eventPtrArr = null;
            try
            {
                int ret1 = RegeditMonitorHelper.RegOpenKeyEx(RegeditMonitorHelper.HKEY_LOCAL_MACHINE, pmRegPatch,
                                    RegeditMonitorHelper.RegOption.NonVolatile, RegeditMonitorHelper.RegSAM.WOW64_64Key | RegeditMonitorHelper.RegSAM.Read, ref Hkey);
                if (ret1 == RegeditMonitorHelper.ERROR_SUCCESS)
                {
                    // Asks to be notified when subkeys are added or removed, when attributes or
                    // values change, and when the security descriptor changes.
                    var notifyFiter = RegeditMonitorHelper.REG_NOTIFY_CHANGE_NAME | RegeditMonitorHelper.REG_NOTIFY_CHANGE_ATTRIBUTES |
                           RegeditMonitorHelper.REG_NOTIFY_CHANGE_LAST_SET | RegeditMonitorHelper.REG_NOTIFY_CHANGE_SECURITY;
                    regChangeEvent = RegeditMonitorHelper.CreateEvent(IntPtr.Zero, false, false, null);
                    terminateEvent = RegeditMonitorHelper.CreateEvent(IntPtr.Zero, false, false, null);
                    // The array order fixes what the wait result means: 0 is a registry change and
                    // 1 is the terminate request.
                    eventPtrArr = new IntPtr[2] { regChangeEvent, terminateEvent };

                    while (!cancelTokenSource.IsCancellationRequested)
                    {
                        LogHelper.Log($"[PerformanceMonitoringBalloon] [MonitorRegChange] start wait...");
                        // A registry notification fires only once, so it is re-armed at the start
                        // of every pass. It watches the whole subtree and signals regChangeEvent
                        // asynchronously.
                        RegeditMonitorHelper.RegNotifyChangeKeyValue(Hkey, true, notifyFiter, regChangeEvent, true);
                        // Waits with no timeout (uint.MaxValue) for either event. Passing false
                        // means the first signalled event wakes the thread, and its index is
                        // returned.
                        uint waitVal = RegeditMonitorHelper.WaitForMultipleObjects(2, eventPtrArr, false, uint.MaxValue);
                        if (waitVal == 0)
                        {
                            string regStr = RegistryHelper.Instance.GetPerformMonitorDBData();
                            LogHelper.Log($"[PerformanceMonitoringBalloon] [MonitorRegChange] regStr = {regStr}");
                            // init_Flag_Str holds the last string handled, so a notification that
                            // leaves the JSON unchanged is ignored. Its initial "90000" cannot
                            // equal a JSON object, which lets the first real change through.
                            if (!string.IsNullOrEmpty(regStr) && regStr != init_Flag_Str)
                            {
                                LogHelper.Log($"[PerformanceMonitoringBalloon] [MonitorRegChange] is  Change .............");
                                PerformMonitorData jsonData = JsonHelper.StringToObject<PerformMonitorData>(regStr);
                                if (jsonData != null && regStr.Contains("FPS"))
                                {
                                    UpdateViewStatus(jsonData);
                                }
                                // Recorded even when parsing fails or FPS is absent, so the same
                                // unusable value is not processed again on later notifications.
                                init_Flag_Str = regStr;
                            }
                        }
                        else if (waitVal == 1)
                        {
                            LogHelper.Log($"[PerformanceMonitoringBalloon] [MonitorRegChange] stop monitor.");
                            break;
                        }
                        else
                        {
                            // Any other wait result, such as a failed wait, ends monitoring.
                            LogHelper.Log($"[PerformanceMonitoringBalloon] [MonitorRegChange] Monitor  Error trigger:{waitVal}");
                            break;
                        }
                    }
                }
                else
                {
                    LogHelper.Log($"[PerformanceMonitoringBalloon] [MonitorRegChange] MonitorAdjustDistance   Open {pmRegPatch} ErrorCode:{ret1}");
                }
            }
            catch (Exception ee)
            {
                LogHelper.Log("[PerformanceMonitoringBalloon] [MonitorRegChange] Monitor  have Exception = " + ee.Message);
            }
            finally
            {
                // The key and both events are released however the loop ends. The field is
                // cleared first, so a later exit does not signal a closed handle.
                var terminate = terminateEvent;
                terminateEvent = IntPtr.Zero;
                RegeditMonitorHelper.CloseHandle(terminate);
                RegeditMonitorHelper.CloseHandle(regChangeEvent);
                RegeditMonitorHelper.RegCloseKey(Hkey);
            }
        }

        /// <summary>
        /// 修改标识符
        /// </summary>
        public void ExitRegThread() 
        {
            // Cancels first, so the loop condition is already false, then signals terminateEvent,
            // so a thread blocked in the wait wakes on index 1 and leaves the loop.
            if (cancelTokenSource != null)
            {
                cancelTokenSource.Cancel();
            }
            // Wakes the registry loop, which then ends.
            RegeditMonitorHelper.SetEvent(terminateEvent);
            LogHelper.Log($"[PerformanceMonitoringBalloon] [ExitRegThread]  normal into exit .");
        }

        /// <summary>
        /// Performs the same shutdown as ExitRegThread and also unsubscribes from the static
        /// SystemEvents event and stops both timers. It clears _instance, so the next Instance
        /// access builds a new window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (cancelTokenSource != null)
            {
                cancelTokenSource.Cancel(); //关闭监控
            }
            RegeditMonitorHelper.SetEvent(terminateEvent);
            SystemEvents.DisplaySettingsChanged -= DisplaySettingsChanged;
            Timer_UpdateHwInfo?.Stop();
            Timer_UpdateLinesInfo?.Stop();
            _instance = null;
        }
        #endregion

        #region 测试流程
        /// <summary>
        /// Reads the native class name into a 256-character buffer. A return of 0, for example when
        /// there is no handle yet, gives the string "NULL".
        /// </summary>
        public string GetWindowClassName()
        {
            IntPtr Handlehwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            StringBuilder sbClassName = new StringBuilder(256);
            int r = GetClassName(Handlehwnd, sbClassName, 256);
            if (r > 0)
            {
                string className = sbClassName.ToString();
                LogHelper.Log($"[PerformanceMonitoringBalloon] [GetWindowClassName]  className = " + className);
                return className;
            }
            return "NULL";
        }
        #endregion

        /// <summary>
        /// Backing field for Instance; Window_Closed clears it.
        /// </summary>
        private static PerformanceMonitoringBalloon _instance;
        /// <summary>
        /// 单例模式
        /// </summary>
        public static PerformanceMonitoringBalloon Instance
        {
            // Creates the window on first access, which also runs Init and starts the registry
            // thread. Constructing a WPF Window requires an STA thread, so the first access must
            // come from the UI thread.
            get
            {
                if (_instance == null)
                {
                    _instance = new PerformanceMonitoringBalloon();
                }
                return _instance;
            }
        }

        #region 使用鼠标移动效果

        /// <summary>
        /// Cursor position at the last left press, relative to the window. PreviewMouseMove
        /// compares against it to tell a drag from a click.
        /// </summary>
        private Point _pressedPosition = new Point(0, 0);

        // dragmove 和 左键松开 判断边界 
        private bool _isDragMoved = false;
        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pressedPosition = e.GetPosition(this); // 获取当前位置
        }

        private void Window_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove starts only once the cursor has moved while the left button is held. It
            // does not return until the button is released.
            if (Mouse.LeftButton == MouseButtonState.Pressed
                && _pressedPosition != e.GetPosition(this))
            {
                _isDragMoved = true; // 拖动过程中, 判断拖拽过
                DragMove();
            }
        }

        private void Window_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the release as handled after a drag stops it from reaching child controls,
            // so the release is not also taken as a click, for example on the test button.
            if (_isDragMoved)
            {
                _isDragMoved = false; // 拖动结束, 标记为false
                e.Handled = true;
            }
        }
        #endregion

        #region ai 开启、隐藏、显示 相关

        /// <summary>
        /// 隐藏 ui
        /// </summary>
        public void HideAIWindow()
        {
            // Shrinks rootGrid and the detection canvas to 1×1 and collapses the AI layer and its
            // area rectangle. The clear timer is stopped and cleared, so ShowAIWindow creates a
            // fresh one.
            LogHelper.Log("HideAIWindow start...");
            Dispatcher.Invoke(() => {
                rootGrid.Width = 1;//不能设置单独管理RootGrid
                rootGrid.Height = 1;
                canvas.Width = 1;
                canvas.Height = 1;
                rootGridAI.Visibility = Visibility.Collapsed;
                rectEffectiveArea.Visibility = Visibility.Collapsed;
            });

            if (Timer_UpdateLinesInfo != null)
            {
                Timer_UpdateLinesInfo.Stop();
                Timer_UpdateLinesInfo = null;
            }
        }

        /// <summary>
        /// 显示 ui
        /// </summary>
        public void ShowAIWindow()
        {
            // Sizes rootGrid and the canvas to the primary screen and shows the AI layer. The 60
            // ms clear timer is created and started only if none exists.
            LogHelper.Log(" ShowAIWindow start");
            Dispatcher.Invoke(() => {
                rootGrid.Visibility = Visibility.Visible;
                rootGrid.Width = SystemParameters.PrimaryScreenWidth;
                rootGrid.Height = SystemParameters.PrimaryScreenHeight;
                canvas.Width = SystemParameters.PrimaryScreenWidth;
                canvas.Height = SystemParameters.PrimaryScreenHeight;
                rootGridAI.Visibility = Visibility.Visible;
            });

            if (Timer_UpdateLinesInfo == null)
            {
                Timer_UpdateLinesInfo = new DispatcherTimer();
                Timer_UpdateLinesInfo.Interval = TimeSpan.FromMilliseconds(60);// 60ms
                Timer_UpdateLinesInfo.Tick += Timer_UpdateLinesInfo_Tick;
                Timer_UpdateLinesInfo.Start();
            }
        }

        /// <summary>
        /// 绘制 AI 检测到的人物框
        /// </summary>
        public void DrawOpenvinoData(OpenvinoData data)
        {
            // Shows the AI layer on demand and places rectEffectiveArea through a margin built
            // from view_x and view_y. All previous boxes are replaced with one red, 2-pixel
            // rectangle per person, and the draw time is recorded. A null people list draws no
            // boxes but still refreshes the time.
            Dispatcher.Invoke(() => {
                if (rootGridAI.Visibility != Visibility.Visible)
                {
                    ShowAIWindow();
                }
                rectEffectiveArea.Margin = new Thickness(data.view_x, data.view_y, 0, 0);
                rectEffectiveArea.Width = data.view_width;
                rectEffectiveArea.Height = data.view_height;
                rectEffectiveArea.Visibility = Visibility.Visible;
                canvas.Children.Clear();
                foreach (var person in data.people ?? new List<PersonLocation>())
                {
                    var rect = new System.Windows.Shapes.Rectangle { Width = person.width, Height = person.height, Stroke = Brushes.Red, StrokeThickness = 2 };
                    Canvas.SetLeft(rect, person.x);
                    Canvas.SetTop(rect, person.y);
                    canvas.Children.Add(rect);
                }
                // The clear timer compares against this time stamp, so boxes that are not redrawn
                // within 50 ms are wiped.
                m_lastDrawTime = DateTime.Now;
            });
        }
        #endregion

        #region ai remove lines 处理

        /// <summary>
        /// Ticks every 60 ms while the AI layer is shown.
        /// </summary>
        DispatcherTimer Timer_UpdateLinesInfo;
        /// <summary>
        /// Holds DateTime.MinValue until the first draw, so the first tick clears the canvas.
        /// </summary>
        DateTime m_lastDrawTime;
        /// <summary>
        /// 手动移除 上一次 绘制框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_UpdateLinesInfo_Tick(object sender, EventArgs e)
        {
            // Clears when more than 50 ms have passed since the last draw: a draw at 0 ms survives
            // a tick at 40 ms but not one at 60 ms. The tick already runs on the UI thread, so the
            // Invoke runs inline.
            if ((DateTime.Now - m_lastDrawTime).TotalMilliseconds > 50)
            {
                this.Dispatcher.Invoke(() => {
                    canvas.Children.Clear();
                });
            }
        }
        #endregion
    }
}

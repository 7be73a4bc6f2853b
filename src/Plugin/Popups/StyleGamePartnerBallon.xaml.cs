/*
 * Drives a topmost popup that shows either a game launch failure or a game uninstall flow.
 * ShowBalloon can be called from any thread: it marshals to the UI dispatcher, keeps the received
 * data in mData, and copies it into the shared GamePartnerBallonModel singleton that the layout
 * binds to. TaskAction picks the launch or uninstall layout, and TaskActionStatus picks the step
 * within it. During an uninstall, a 100 ms timer advances a progress bar, holds at 92% until
 * CompleteUnstall releases it or a 10 second timeout ends it, then shows the finished state.
 * Button handlers report clicks as tracking events, answer the game SDK, and open or message the
 * LegionZone window.
 */
using GarriTra.Common;
using GarriTra.Model;
using GarriTra.Util;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;
using Window = System.Windows.Window;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// 游戏成长小助手 New
    /// </summary>
    public partial class StyleGamePartnerBallon : Window
    {
        // 是否是点击叉差的按钮关闭弹窗的
        private bool isClickBtnClose = false;

        // 点击提示触发的页面链接
        private string mlocation = "";

        private PopupStyleType mShowType;

        /// <summary>
        /// Backing field for Instance; created on first access and reused for every later popup.
        /// </summary>
        private static StyleGamePartnerBallon _instance;

        GamePartnerBallonModel windowModel;

        /// <summary>
        /// Progress timer, created once by StartTimer and then only stopped and restarted; its
        /// Elapsed event runs off the UI thread.
        /// </summary>
        private System.Timers.Timer timer;
        private int iterationCount = 0;
        private const int TotalIterations = 100;
        /// <summary>
        /// Set by the progress timer when the bar reaches 92% while isWait is true; while set,
        /// timer ticks change nothing. CompleteUnstall and a new in-progress ShowBalloon clear it.
        /// </summary>
        private bool isPaused = false;
        /// <summary>
        /// The last data accepted by ShowBalloon; the click handlers and CallGameSDK read its
        /// GameId, Title and From, so they depend on a popup having been shown first.
        /// </summary>
        private GameSDKReceivedData mData;

        /// <summary>
        /// Dot animation timer; StartDotAnim replaces it and StopDotAnim sets it back to null.
        /// </summary>
        private DispatcherTimer dotTimer;

        // 等待解除暂停
        private ManualResetEvent resumeEvent = new ManualResetEvent(true);

        /// <summary>
        /// True until CompleteUnstall arrives; only while it is true does the progress timer stop
        /// at 92%, so a completion that arrives early lets the bar run straight to 100%.
        /// </summary>
        private bool isWait = true;

        /// <summary>
        /// Win32 message id used by SendExitMessage and OpenLegionZone to pass a data block to
        /// another window.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Building the singleton builds the 55 progress images, hooks Loaded to change the window
        /// style, and re-asserts topmost half a second later.
        /// </summary>
        public StyleGamePartnerBallon()
        {
            InitializeComponent();

            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
            this.Loaded += StyleGamePartnerBallon_Loaded;

            Init();
            Utils.DelayWork(SetTopMost, 500);
        }

        /// <summary>
        /// Adds WS_EX_TOOLWINDOW to the window's extended style once the handle exists; a tool
        /// window is left out of the taskbar and the Alt+Tab list. A failure is only logged, so the
        /// popup still shows.
        /// </summary>
        private void StyleGamePartnerBallon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var mWinHwnd = new WindowInteropHelper(this);
                var exStyle = (int)NativesApi.GetWindowLong(mWinHwnd.Handle, GWL_EXSTYLE);
                exStyle |= WS_EX_TOOLWINDOW;
                SetWindowLong(mWinHwnd.Handle, GWL_EXSTYLE, new IntPtr(exStyle));
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[StyleGamePartnerBallon_Loaded] 设置弹窗在 Alt Tab 中隐藏时异常，ex = {ex.Message}");
            }
        }

        /// <summary>
        /// Index of the extended style for Get/SetWindowLong, and the tool-window style bit that
        /// the Loaded handler ORs into it.
        /// </summary>
        private int GWL_EXSTYLE = -20;
        private int WS_EX_TOOLWINDOW = 0x80; 

        /// <summary>
        /// Writes a window long value, choosing the API by pointer size: 32-bit processes go
        /// through SetWindowLong with an int, 64-bit processes through SetWindowLongPtr. Returns
        /// the previous value.
        /// </summary>
        private IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            int error = 0;
            IntPtr result = IntPtr.Zero;
            // The last error is cleared first because a zero result can be a legitimate previous
            // value. Only zero together with a nonzero error is treated as failure and thrown as
            // Win32Exception.
            NativesApi.SetLastError(0);

            if (4 == IntPtr.Size)
            {
                var temp = NativesApi.IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));

                error = Marshal.GetLastWin32Error();
                result = new IntPtr(temp);
            }
            else
            {
                result = NativesApi.IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                error = Marshal.GetLastWin32Error();
            }

            // Example: if the old extended style was 0, result is Zero and error stays 0, so no
            // exception is thrown.
            if ((result == IntPtr.Zero) && (error != 0))
            {
               throw new System.ComponentModel.Win32Exception(error);
            }

            return result;
        }

        /// <summary>
        /// Narrows a pointer to int through ToInt64; used only on the 32-bit path, where the value
        /// fits.
        /// </summary>
        private static int IntPtrToInt32(IntPtr intPtr)
        {
            return (int)intPtr.ToInt64();
        }

        /// <summary>
        /// Lazily creates the single popup window. Since it constructs a WPF Window, the first
        /// access must happen on a UI thread.
        /// </summary>
        public static StyleGamePartnerBallon Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StyleGamePartnerBallon();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Fills imageStack with 55 hidden 7x6 shadow images, one per progress step;
        /// ProgressBar_ValueChanged shows the first Value of them. Also binds rootData to the
        /// shared model.
        /// </summary>
        private void Init()
        {
            for (int i = 1; i <= 55; i++)
            {
                Image img = new Image();
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/shadow.png"));
                img.Visibility = Visibility.Hidden;
                img.Width = 7;
                img.Height = 6;
                imageStack.Children.Add(img);
            }

            windowModel = GamePartnerBallonModel.Instance;
            rootData.DataContext = GamePartnerBallonModel.Instance;
        }

        /// <summary>
        /// Setting Topmost to the value it already has changes nothing, so it is cleared and set
        /// again to push the window back above other topmost windows.
        /// </summary>
        private void SetTopMost()
        {
            // 让弹窗顶起来
            this.Topmost = false;
            this.Topmost = true;
        }

        /// <summary>
        /// 在显示“正在运行中”的时候，弹窗关闭 
        /// </summary> 
        public void ExceptionExit()
        {
            // Reached when the bar has been held at 92% for 10 seconds without a result. It shows
            // the same finished state as a normal completion and reports status 1; the registry
            // lookup is used only for the log line.
            try
            {
                var result = RegistryHelper.Instance.GetDJGameValue(mData.GameId);

                LogHelper.Log($"[App] [ExceptionExit]  result = {result}");
                windowModel.Title = "卸载完成";
                windowModel.UnInstallGameType = 3;
                closs_btn.Visibility = Visibility.Visible;
                StopDotAnim();
                StopTimer();

                Dictionary<string, string> dic = new Dictionary<string, string>() {
                    { "gameName",mData.Title??"" },
                    { "softid",mData.GameId??""},
                    { "status","1"},
                    { "errmessage",""},
                 };
                EvvirioHelper.TrackEvent("LZ_myGames", "LZ_magazineModuleGameUnloadResultPopupShow", "pv", dic);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[App] [ExceptionExit]  Exception = {ex.Message}");
            }
        }

        /// <summary>
        /// Turns the bar value into the shown percentage and the number of visible images. Each
        /// step is 2%, so the bar never needs more than 51 of its 100 units. Setting Value back to
        /// 0 also runs this handler, showing 0% and hiding every image.
        /// </summary>
        private void ProgressBar_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            int progress = (int)progressBar.Value;
            // Example: Value 46 gives 92%; Value 51 gives 102%, which is capped to 100 and
            // switches to the finished state.
            int percentProgress = progress * 2;
            // Going past 100% is the completion signal. It sets the finished title and type, shows
            // the close button, stops both timers, and returns before the image loop.
            if (percentProgress > 100)
            {
                percentProgress = 100;
                percentText.Text = $"{percentProgress}%";
                windowModel.Title = "卸载完成";
                windowModel.UnInstallGameType = 3;
                closs_btn.Visibility = Visibility.Visible;
                StopDotAnim();
                StopTimer();

                return;
            }
            // 当到达 92% 时暂定停止
            if (percentProgress >= 92 && isPaused == true)
            {
                // The timer sets isPaused as the bar moves from 45 to 46, so this branch runs on
                // the step that lands on 92%.
                percentText.Text = $"92%";

                // Acts only if this uninstall is still paused then: a result or a newer popup
                // in the meantime cancels it.
                var pausedData = mData;
                Utils.DelayWork(() => { if (isPaused && mData == pausedData) ExceptionExit(); }, 10000);
            }
            else
            {
                percentText.Text = $"{percentProgress}%";
            }

            // Images with an index below the raw bar value are visible. Example: Value 30 shows
            // images 0 to 29 and hides the rest.
            for (int i = 0; i < imageStack.Children.Count; i++)
            {
                Image img = imageStack.Children[i] as Image;
                if (i < progress)
                {
                    img.Visibility = Visibility.Visible;
                }
                else
                {
                    img.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Common starting layout for every ShowBalloon: default height 232, both content layouts
        /// hidden, and the close button visible. The branches below then reveal only the layout
        /// they need.
        /// </summary>
        private void InitLayout()
        {
            Height = 232;
            uninstallLayout.Visibility = Visibility.Hidden;
            RunGameLayout.Visibility = Visibility.Hidden;
            closs_btn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 显示气泡
        /// </summary>
        public void ShowBalloon(GameSDKReceivedData data)
        {
            // Posted to the dispatcher so callers on any thread can use it. Exceptions are logged
            // rather than thrown.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try {
                    // While an uninstall is still animating (visible, Value above 0), a new
                    // request is dropped so it cannot overwrite mData mid-run. CloseBalloon resets
                    // Value to 0, which lifts this guard.
                    if(mWindow.IsVisible && progressBar.Value != 0)
                    {
                        LogHelper.Log($"[App] [ShowBalloon]  ShowBalloon unstalling...");
                        return;
                    }

                    // Stored before the branches run, because the tracking calls below read mData.
                    mData = data;

                    windowModel.Title = data.Title;
                    windowModel.Content = data.Content;
                    windowModel.LayoutType = data.TaskAction; 

                    LogHelper.Log($"[App] [ShowBalloon]  From = {data.From}");

                    InitLayout();

                    // Launch failure: the status is copied into RunGameType for the bound layout.
                    // The close button is hidden, so launch_btn_Click is the way out.
                    if (data.TaskAction == 1) // 启动失败
                    {
                        windowModel.Title = "《" + data.Title + "》";

                        // 启动失败
                        RunGameLayout.Visibility = Visibility.Visible;
                        closs_btn.Visibility = Visibility.Hidden;
                        windowModel.RunGameType = data.TaskActionStatus;
                        windowModel.UnInstallGameType = 0;

                        // Status 6 gets a taller window (260 instead of 232).
                        if (windowModel.RunGameType == 6)
                        {
                            Height = 260;
                        }


                    }
                    else if (data.TaskAction == 2) //  2：卸载游戏
                    {
                        // Uninstall: the bar is reset to 0 and any running progress timer is
                        // stopped before the status decides which step to show.
                        progressBar.Minimum = 0;
                        progressBar.Maximum = 100;
                        progressBar.Value = 0;
                        StopTimer();
                        windowModel.Content = "";

                        windowModel.RunGameType = 0;
                        windowModel.UnInstallGameType = data.TaskActionStatus;
                        uninstallLayout.Visibility = Visibility.Visible;

                        LogHelper.Log($"[StyleGamePartnerBallon] windowModel.UnInstallGameType = {windowModel.UnInstallGameType}, title = {windowModel.Title}");
                        // Status 1 asks for confirmation, status 2 starts the progress animation,
                        // and status 4 reports that the game is running. Other statuses only show
                        // the uninstall layout with the received title.
                        if (data.TaskActionStatus == 1)
                        {
                            windowModel.Content = "卸载后您如果想再次进行游戏，需重新下载安装";
                            windowModel.Title = $"确认卸载《{data.Title}》吗？";

                            Dictionary<string, string> dic = new Dictionary<string, string>() {
                                    { "gameName",mData.Title??"" },
                                    { "softid",mData.GameId??""},
                                 };
                            EvvirioHelper.TrackEvent("LZ_myGames", "LZ_magazineModuleGameUnloadPopupShow", "pv", dic);

                        }
                        else if (data.TaskActionStatus == 2)
                        {
                            LogHelper.Log($"[App] [ShowBalloon] start Uninstalling ...");

                            // Clears any images left from an earlier run before the bar starts
                            // again from 0.
                            for (int i = 0; i < imageStack.Children.Count; i++)
                            {
                                Image img = imageStack.Children[i] as Image;
                                img.Visibility = Visibility.Hidden;
                            }

                            windowModel.Title = "《" + data.Title + "》";

                            // Re-arms the 92% hold for this run: not paused now, and waiting for
                            // CompleteUnstall.
                            isPaused = false;
                            isWait = true;

                            // 开始显示动画
                            StartTimer();

                            // StopTimer reset the event, so it is set again here after the timer
                            // starts.
                            ResumeTask();


                            // The close button stays hidden while uninstalling; ValueChanged or
                            // ExceptionExit shows it again when the run ends.
                            closs_btn.Visibility = Visibility.Hidden;

                            StartDotAnim();
                        } else if (data.TaskActionStatus == 4)
                        {
                            // Failure because the game is running: both timers are stopped and the
                            // result is reported as status 2 with reason IsRunning.
                            windowModel.Title = "卸载《" + data.Title + "》失败";
                            windowModel.Content = $"失败原因：游戏正在运行中";
                            StopTimer();
                            StopDotAnim();

                            Dictionary<string, string> dic = new Dictionary<string, string>() {
                                    { "gameName",mData.Title??"" },
                                    { "softid",mData.GameId??""},
                                    { "status","2"},
                                    { "errmessage","IsRunning"},
                                 };
                            EvvirioHelper.TrackEvent("LZ_myGames", "LZ_magazineModuleGameUnloadResultPopupShow", "pv", dic);
                        }
                    }

                    // Shown for every accepted request, whichever branch ran.
                    Show();
                    
                } catch (Exception ex)
                {
                    LogHelper.Log($" ex = {ex.Message}");
                }
               
            }));
        }

        /// <summary>
        /// Creates the 100 ms repeating timer on first use and restarts the same instance
        /// afterwards, so the Elapsed handler is attached only once.
        /// </summary>
        public void StartTimer()
        {
            if (timer == null)
            {
                // At 100 ms per step, the bar reaches 92% (46 steps) after about 4.6 seconds and
                // 100% at step 51.
                timer = new System.Timers.Timer(100);
                timer.Elapsed += Timer_Elapsed;
                timer.AutoReset = true;
            }
            timer.Start();
        }

        /// <summary>
        /// Signals resumeEvent; ShowBalloon calls it right after StartTimer.
        /// </summary>
        public void ResumeTask()
        {
            resumeEvent.Set(); // 唤醒暂停的任务
        }

        /// <summary>
        /// Stops the progress timer if it exists and resets resumeEvent.
        /// </summary>
        public void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
            }
            // After this reset, resumeEvent stays unsignalled until ResumeTask sets it again.
            if (resumeEvent != null)
            {
                resumeEvent.Reset();
            }
        }

        /// <summary>
        /// Runs on a timer thread, so each tick moves its work onto the UI thread with a
        /// synchronous Invoke before touching the progress bar.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // 需要在UI线程执行控件更新操作
            this.Dispatcher.Invoke(() =>
            {
                try {
                    // While isPaused is set, ticks keep arriving but change nothing. This is how
                    // the bar holds at 92%.
                    if (!isPaused && (progressBar != null))
                    {
                        if (progressBar.Value < progressBar.Maximum)
                        {

                            // The check comes before the increment. At Value 45 (90%) it sets
                            // isPaused, and the same tick still moves the bar to 46 (92%).
                            if ((progressBar.Value * 2) >= 90 && isWait == true)
                            {
                                isPaused = true;
                            }

                            // Each step raises ValueChanged, which updates the text, the images
                            // and the completion state.
                            progressBar.Value += 1;
                        }
                        else
                        {
                            isPaused = true;

                            timer.Stop();

                            System.Console.WriteLine("Task paused after 100 iterations. Waiting for resume signal...");

                            resumeEvent.WaitOne(); // 等待信号
                        }
                    }
                } catch (Exception ex)
                {
                    LogHelper.Log($"[StyleGamePartnerBallon] [Instance_GameShowAIPicEvent] StackTrace = { ex.StackTrace}");
                }

            });
        }


        /// <summary>
        /// Runs the three-dot waiting animation at 500 ms per step on the UI dispatcher.
        /// </summary>
        private void StartDotAnim()
        {
            // A new timer is created on every start. StopDotAnim unhooks and drops the old one
            // first, so only one runs.
            StopDotAnim();
            dotTimer = new DispatcherTimer();
            dotTimer.Interval = TimeSpan.FromMilliseconds(500);
            dotTimer.Tick += Timer_DotTick;
            dotTimer.Start();
        }

        /// <summary>
        /// Stops the dot timer and unhooks its handler so the dropped timer no longer calls
        /// Timer_DotTick.
        /// </summary>
        private void StopDotAnim()
        {
            if (dotTimer != null)
            {
                dotTimer.Stop();
                dotTimer.Tick -= Timer_DotTick;
                dotTimer = null;
            }
        }

        /// <summary>
        /// Index 1 to 3 of the highlighted dot. It is not reset on stop, so a restart continues
        /// from the last dot.
        /// </summary>
        private int currentDot = 1;
        private void Timer_DotTick(object sender, EventArgs e)
        {
            //  reset
            switch (currentDot)
            {
                case 1:
                    Dot1.Opacity = 0.5;
                    break;
                case 2:
                    Dot2.Opacity = 0.5;
                    break;
                case 3:
                    Dot3.Opacity = 0.5; break;
            }

            // Dims the current dot to 0.5, moves on with wraparound (3 goes back to 1), then
            // brightens the new dot to 1.
            currentDot++;
            if (currentDot > 3)
                currentDot = 1;

            switch (currentDot)
            {
                case 1:
                    Dot1.Opacity = 1;
                    break;
                case 2:
                    Dot2.Opacity = 1;
                    break;
                case 3:
                    Dot3.Opacity = 1;
                    break;
            }
        }


        /// <summary>
        /// 游戏卸载已完成
        /// </summary>
        public void CompleteUnstall()
        {
            // Only clears the flags the progress timer reads; it does not touch the UI itself. If
            // the bar is held at 92%, the next tick resumes it and the bar reaches the 100% state
            // about 0.5 seconds later. If it arrives before 92%, isWait false keeps the bar from
            // stopping.
            LogHelper.Log($"[StyleGamePartnerBallon] receive CompleteUnstall ....");
            isWait = false;
            isPaused = false;


            Dictionary<string, string> dic = new Dictionary<string, string>() {
                                    { "gameName",mData.Title??"" },
                                    { "softid",mData.GameId??""},
                                    { "status","1"},
                                    { "errmessage",""},
                                 };
            EvvirioHelper.TrackEvent("LZ_myGames", "LZ_magazineModuleGameUnloadResultPopupShow", "pv", dic);
        }

        /// <summary>
        /// 关闭气泡
        /// </summary>
        public void CloseBalloon()
        {
            // Hides on the UI thread and resets the bar to 0, which clears the text and images
            // through ValueChanged and lets ShowBalloon accept new data.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Hide();
                progressBar.Value = 0;
                Utils.CleanTrayMemory();
            }));
        }

        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Keeps GlobalCurrentStatus.IsTipsDisplaying equal to this window's visibility, whether it
        /// was shown or hidden.
        /// </summary>
        private void StyleStyleDouDouBallon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var isShow = (bool)e.NewValue;

                GlobalCurrentStatus.IsTipsDisplaying = isShow;
                LogHelper.Log($"[StyleGamePartnerBallon] [Style3Balloon_IsVisibleChanged]  isShow = {isShow}");
            }
            catch (Exception ex)
            {
                LogHelper.Log("[StyleGamePartnerBallon] [Style3Balloon_IsVisibleChanged]  ex = " + ex.Message);
            }
        }

        /// <summary>
        /// 上报大数据
        /// </summary>
        /// <param name="type"></param>
        private void ReportClickData(string type)
        {
            // Sends a click event for the uninstall popup. The click types used here are "1" for
            // uninstall now, "2" for the close button and "3" for cancel.
            LogHelper.Log("[StyleGamePartnerBallon] 大数据上报 ReportData  type = " + type);
            Dictionary<string, string> dic = new Dictionary<string, string>() {
                { "clickType",type },
                { "gameName",mData.Title??"" },
                { "softid",mData.GameId??""},
            };
            EvvirioHelper.TrackEvent("LZ_myGames", "LZ_magazineModuleGameUnloadPopupClick", "click", dic);
        }

        // 关闭卸载弹窗
        private void btnClose_Click_uninstall(object sender, RoutedEventArgs e)
        {
            // Closing during the uninstall flow counts as a cancel: the click is reported, the
            // popup hides, and the SDK is sent status 0.
            LogHelper.Log($"[SendExitMessage] start = {mData.From}");
            ReportClickData("2");

            CloseBalloon();

            //  301 : 游戏卸载回调
            //  taskActionStatus : 0: 取消卸载 1：进行中  2：已完成
            CallGameSDK(mData.GameId, "GA_UNINSTALL", 301, 0);

            try
            {
                // The exit message is queued behind the hide that CloseBalloon posted, and is sent
                // only when the request came with From 99.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {

                    LogHelper.Log($"[SendExitMessage] start = {mData.From}");
                    if (mData.From == 99)
                    {
                        SendExitMessage();
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[SendExitMessage] exception = {ex}");
            }
        }


        // 关闭游戏启动失败弹窗
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing the launch failure popup sends nothing to the SDK.
            CloseBalloon();

        }

        // 卸载游戏弹窗 - 立即卸载
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Only the confirmation step (uninstall, status 1) sends the SDK a go-ahead and keeps
            // the popup open. Because Value is still 0, a following ShowBalloon with status 2 is
            // not blocked. In any other state the button just closes.
            if ((mData != null) && (mData.TaskAction == 2) && (mData.TaskActionStatus == 1))
            {
                //  301 : 游戏卸载回调
                //  taskActionStatus : 0: 取消卸载 1：进行中  2：已完成
                CallGameSDK(mData.GameId, "GA_UNINSTALL", 301, 1);
                ReportClickData("1");

            }
            else
            {
                CloseBalloon();
            }
        }

        // 卸载游戏弹窗 -》 关闭/取消弹窗关闭
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            // Same cancel path as the uninstall close button, but reported as click type "3".
            ReportClickData("3");
            CloseBalloon();
            //  301 : 游戏卸载回调
            //  taskActionStatus : 0: 取消卸载 1：进行中  2：已完成
            CallGameSDK(mData.GameId, "GA_UNINSTALL", 301, 0);

            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {

                    LogHelper.Log($"[SendExitMessage] start = {mData.From}");
                    if (mData.From == 99)
                    {
                        SendExitMessage();
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[SendExitMessage] exception = {ex}");
            }
        }

        // 向 LZMain发送 关闭消息
        private void SendExitMessage()
        {
            // Finds the target window by its exact title; if no window has that title, only a log
            // line is written.
            IntPtr mainHandler = NativesApi.FindWindow(null, "GarriTra-{4B82EA50-B09D-4531-A0BE-71A0DFE3ACA2}");
            if (mainHandler != IntPtr.Zero)
            {
                LogHelper.Log($"[SendExitMessage] start ...");
                string isSettingClick = "";
                // The structure carries an empty Data string and is copied into unmanaged memory
                // as the WM_COPYDATA payload, tagged with dwData 210.
                LZ_MSG_SELF_RUN_LZMAIN info = new LZ_MSG_SELF_RUN_LZMAIN { Data = isSettingClick };

                int structSize = Marshal.SizeOf(info);
                IntPtr ptrCopyData = Marshal.AllocHGlobal(structSize);

                Marshal.StructureToPtr(info, ptrCopyData, false);
                CopyDataStruct cds;
                cds.dwData = new IntPtr(210);
                cds.lpData = ptrCopyData;
                cds.cbData = structSize;

                // SendMessage returns only after the receiver has processed the message, so the
                // buffer can be freed right after.
                NativesApi.SendMessage(mainHandler, WM_COPYDATA, IntPtr.Zero, ref cds);
                Marshal.FreeHGlobal(ptrCopyData);
            }
            else
            {
                LogHelper.Log($"[SendExitMessage] window is null");
            }
        }

        /// <summary>
        /// 点击弹窗的整体区域,打开游戏中心相关页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The popup is closed before anything is opened. A page is opened only when mlocation
            // is not empty.
            CloseBalloon();
            LogHelper.Log($"[StyleGamePartnerBallon] [Grid_MouseLeftButtonDown]  mlocation = {mlocation}");

            if (!"".Equals(mlocation))
            {
                OpenLegionZone(mlocation);
            }
        }

        /// <summary>
        /// Packs game id, source, task action and confirm status into LaunchData and passes it to
        /// the SDK's PluginMethodCall with a 1024-character result buffer. The result is not read,
        /// and failures are only logged.
        /// </summary>
        private void CallGameSDK(string gameId, string action, int taskAction, int taskActionStatus)
        {
            try
            {
                int param_capacity = 1024;

                LaunchData data = new LaunchData();
                data.GameID = gameId;
                // From is taken from mData, not from a parameter, so this needs a popup to have
                // been shown; otherwise the exception is caught and logged.
                data.From = $"{mData.From}" ?? "";
                data.TaskAction = taskAction;
                data.ConfirmStatus = taskActionStatus;

                // This System.Text.Json string is used only for logging; the SDK receives the
                // JsonHelper string built below.
                var jsonStr = JsonSerializer.Serialize(data, (JsonSerializerOptions)null);

                //  C++/C# JSON内容反序列化会导致默认值会丢失，所以需要自定义序列化方法
                var rule = JsonHelper.ObjectToString(data);

                LogHelper.Log("[CallGameSDK] param = " + jsonStr);
                StringBuilder result = new StringBuilder(param_capacity);
                PluginGameSDKDll.Instance.PluginMethodCall(action, rule, result, ref param_capacity);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[CallGameSDK] exception = {ex}");
            }
        }


        #region 打开LegionZone
        /// <summary>
        /// Shows a LegionZone page. If the process is running and its main window is found, a
        /// message is sent to it on a background task. Otherwise LegionZone is started with --url
        /// and --from arguments.
        /// </summary>
        private void OpenLegionZone(string location, bool isSettingClick = false)
        {
            try
            {
                var mfilePath = System.IO.Path.Combine(Utils.GetBasePath(), $"LegionZone.exe");
                // Both the process check and the window lookup must succeed for the message path;
                // if either fails, control falls through to the start-up path.
                bool IsRunLegionZone = PluginDll.Instance.GetProcessIsRunning(mfilePath);
                LogHelper.Log($"[OpenLegionZone] StyleDouDouBallon isRunLegionZone = {IsRunLegionZone}");
                IntPtr mainHandler;
                if (IsRunLegionZone)
                {
                    mainHandler = NativesApi.FindWindow("LEGionZone_MicroCoreClass", "LegionZone");
                    if (mainHandler != IntPtr.Zero)
                    {
                        // Sending runs on a pool thread, so the button handler returns without
                        // waiting for LegionZone to process the message.
                        Task.Run(() =>
			            {
		  		            // A settings click does not send a URL; it only calls NotifyJS through
		  		            // the speeding plugin.
		  		            if (isSettingClick) //设置
                            {
				                PluginDlls.Instance.CallSpecialMethod($"PluginProxyLZSpeeding", "NotifyJS", IntPtr.Zero, "");
				                LogHelper.Log("[OpenLegionZone] 直接发送消息，去跳转设置");
                                return;
                            }
                            LegionZoneFromType isExit = LegionZoneFromType.startGameFail;
                            // Example: the location "#/gameCenter/detail/ID?isTray=1" becomes
                            // "<base>localhtml\index.html#/gameCenter/detail/ID?isTray=1".
                            var path = Utils.GetBasePath() + "localhtml\\index.html" + location;

                            // The path is URL-encoded, given --from=startGameFail, and ends with a
                            // null character.
                            string url = string.Format("{0} --from={1}", System.Web.HttpUtility.UrlPathEncode(path), isExit) + "\0";
                            LogHelper.Log("[]  arguments：" + url);

                            LogHelper.Log($"  OpenLegionZone  窗口在直接发送消息, 刷新URL arguments = {url}");

                            //位置参数
                            var urlBytes = Encoding.Unicode.GetBytes(url.Trim());
                            // The string is sent as UTF-16 with two extra zero bytes, so the
                            // receiver always finds a terminator inside cbData.
                            var copyBytes = new byte[urlBytes.Length + 2];//2字节字符串结尾标志\0
                            Array.Copy(urlBytes, copyBytes, urlBytes.Length);

                            var urlPtr = Marshal.AllocHGlobal(urlBytes.Length + 2);
                            Marshal.Copy(copyBytes, 0, urlPtr, urlBytes.Length + 2);

                            CopyDataStruct cds;
                            // The block is tagged with dwData 1137 and sent synchronously, so the
                            // unmanaged buffer is freed right after SendMessage returns.
                            cds.dwData = new IntPtr(1137);
                            cds.lpData = urlPtr;
                            cds.cbData = urlBytes.Length + 2;

                            NativesApi.SendMessage(mainHandler, WM_COPYDATA, IntPtr.Zero, ref cds);
                            Marshal.FreeHGlobal(urlPtr);
                        });
                        LogHelper.Log($"[OpenLegionZone] 直接发送消息，不再走下面逻辑");
                        return;
                    }
                }

                LogHelper.Log($"[App]  OpenLegionZone  窗口不在，直接调用");
                // Start-up path, used when LegionZone is not running or its window was not found.
                LegionZoneFromType isExit2 = LegionZoneFromType.startGameFail;
                // For settings, "#" is put before the location and the from type is
                // ftPushPopup_setting. Example: "/Index?isSetUp=1" becomes
                // "localhtml\index.html#/Index?isSetUp=1". Otherwise the location is appended as
                // it is, and startGameFail gets a trailing null character.
                string source = isSettingClick ? "localhtml\\index.html#" : "localhtml\\index.html";
                string fromType = isSettingClick ? $"{LegionZoneFromType.ftPushPopup_setting}" : isExit2.ToString() + "\0";
                string url2 = $" --url=" + System.Web.HttpUtility.UrlPathEncode(Utils.GetBasePath() + source + location) + " --from=" + fromType;
                LogHelper.Log("[StyleGamePartnerBallon]  arguments：" + url2);

                // Any exception thrown on this path is caught and logged below, so the click
                // handler that called it carries on.
                Utils.OpenLegionZoneByBallons(url2, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log("[StyleGamePartnerBallon] [OpenLZMain] 启动 LZMain 主程序异常：ex = " + ex.Message);
            }
        }

   
        #endregion

        /// <summary>
        /// 跳转设置页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            // Closes first, then opens the settings route. With the window present this takes the
            // NotifyJS branch and ignores the location.
            CloseBalloon();
            OpenLegionZone($"/Index?isSetUp=1", isSettingClick: true);
        }


        /// <summary>
        /// 支持弹窗拖拽
        /// </summary>
        ///         
        Point _pressedPosition;

        /// <summary>
        /// Set once a drag has actually moved the window, so the following button release can be
        /// swallowed.
        /// </summary>
        bool _isDragMoved = false;

        /// <summary>
        /// Records where the press started; Preview handlers run before child buttons see the
        /// mouse.
        /// </summary>
        private void Window_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _pressedPosition = e.GetPosition(this);
        }

        private void Window_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only a press followed by real movement starts DragMove. A plain click leaves the
            // window in place and still reaches the buttons.
            if (Mouse.LeftButton == MouseButtonState.Pressed && _pressedPosition != e.GetPosition(this))
            {
                _isDragMoved = true;
                this.DragMove();
            }
        }

        /// <summary>
        /// After a drag, the release is marked handled so a button under the cursor does not also
        /// fire its click.
        /// </summary>
        private void Window_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_isDragMoved)
            {
                _isDragMoved = false;
                e.Handled = true;
            }
        }

        //  启动游戏失败弹窗: 立即启动
        private void launch_btn_Click(object sender, RoutedEventArgs e)
        {
            // Acts only on a launch failure popup. Status 2 asks the SDK to log in again, statuses
            // 4 and 5 open the game's detail page, and statuses 6 to 9 have no action, but every
            // status is still reported.
            try
            {
                if ((mData != null) && (mData.TaskAction == 1))
                {
                    LogHelper.Log($"[launch_btn_Click] TaskActionStatus = {mData.TaskActionStatus}");
                    switch (mData.TaskActionStatus)
                    {
                        case 2: // 你启动失败，请重新登录	
                            CallGameSDK(mData.GameId, "GA_LOGIN", 0, 0);

                            break;
                        case 4: // 游戏正在更新，跳转至详情页更新游戏
                            {
                                string location = "#/gameCenter/detail/" + mData.GameId + "?isTray=1";
                                OpenLegionZone(location);
                            }
                            break;
                        case 5: // 需通过LoL客户端启动 -》 跳转至详情页
                            {
                                string location = "#/gameCenter/detail/" + mData.GameId + "?isTray=1"; // 暂定游戏详情页
                                OpenLegionZone(location);
                            }
                            break;
                        case 6:
                            break;
                        case 7:
                            break;
                        case 8:
                            break;
                        case 9:
                            break;
                    }

                    // The click event carries the game id, the source and the button's current
                    // caption, serialized with JsonHelper into a single detail field.
                    ReportGameStartClicktData report = new ReportGameStartClicktData();
                    report.softid = mData.GameId;
                    report.from = $"{mData.From}" ?? "";
                    report.buttonType = launch_btn.Content.ToString();

                    var jsonStr = JsonHelper.ObjectToString(report);
                    LogHelper.Log($"[launch_btn_Click] json =" + jsonStr);
                    Dictionary<string, string> dic = new Dictionary<string, string>() {
                        { "detail",jsonStr },
                     };
                    EvvirioHelper.TrackEvent("LZ_myGames", "LZ_magazineGameStartFailPopupClick", "click", dic);

                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[launch_btn_Click] exception = {ex}");
            }

            // Runs after the try block, so the popup closes even if the SDK call or the tracking
            // call failed.
            CloseBalloon();
        }

        // 卸载游戏弹窗 - 改为已完成
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes the popup and, for requests with From 99, queues the exit message to the main
            // window after the hide. The SDK is not called here.
            CloseBalloon();

            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {

                    LogHelper.Log($"[Button_Click] start = {mData.From}");
                    if (mData.From == 99)
                    {
                        SendExitMessage();
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[SendExitMessage] exception = {ex}");
            }
        }
    }
}

/*
 * Runs the application as a tray icon with no main window. Startup builds the icon and its exit
 * menu, then connects three native plugin sources, posting each callback to the UI dispatcher with
 * BeginInvoke so that HandleNotify and HandleGameSDK run on the UI thread. There they parse the
 * JSON and show balloons through the single TaskbarIcon, so a new balloon takes the place of the
 * one on screen. listStartedGame is filled by GameStarted, trimmed per process by GameEnded, and
 * shared with the accelerate balloon. Exiting reverses startup: it stops the timer, recovers,
 * uninitializes the plugins and disposes the icon.
 */
using GarriTra.Balloons;
using GarriTra.Client;
using GarriTra.Model;
using GarriTra.Model.JsonData;
using GarriTra.Plugin;
using GarriTra.Plugin.Model;
using GarriTra.Plugin.Model.JsonData;
using GarriTra.Plugin.Popups;
using GarriTra.Util;
using H.NotifyIcon;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GarriTra
{
    /// <summary>
    /// 托盘程序启动：托盘图标、插件回调、通知分发
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Created once at startup. Every balloon goes through it, and it is disposed on exit so
        /// that the icon leaves the notification area.
        /// </summary>
        private TaskbarIcon taskbarIcon;

        /// <summary>
        /// Repeats the report every hour after the first call made at startup. It is stopped first
        /// on exit.
        /// </summary>
        private DispatcherTimer autoReportTimer;

        /// <summary>
        /// The speed ball now on screen, or null. A new ball is built only when this is null or no
        /// longer attached to the tray icon. The ball's own close handler resets this field.
        /// </summary>
        private SpeedBalloon speedBalloon;

        /// <summary>
        /// 已启动的游戏
        /// </summary>
        private readonly List<GameInfo> listStartedGame = new List<GameInfo>();

        /// <summary>
        /// Order matters here. The icon exists before any notification can ask for a balloon. Each
        /// event handler is attached before its source registers the native callback or loads
        /// plugins, so the earliest notifications already have a subscriber.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Optimize.Instance.RecoveryDataForExceptionExit();

            var menu = new ContextMenu();
            var exitItem = new MenuItem { Header = "退出" };
            exitItem.Click += ExitItem_Click;
            menu.Items.Add(exitItem);
            taskbarIcon = new TaskbarIcon
            {
                IconSource = new BitmapImage(new Uri("pack://application:,,,/images/tray.ico")),
                ToolTipText = "GarriTra",
                ContextMenu = menu
            };
            // The icon is built in code rather than declared in XAML, so it has to be created
            // explicitly. The value false turns off the library's efficiency mode.
            taskbarIcon.ForceCreate(false);

            PerformanceMonitoringBalloon.Instance.InitWindow();

            // Callbacks may arrive on a native thread, so each one is queued to the dispatcher.
            // The core plugin has no name, so null is passed as pluginName.
            PluginDll.Instance.PluginNotifyEvent += (category, json) => Dispatcher.BeginInvoke(new Action(() => HandleNotify(null, category, json)));
            PluginDll.Instance.RegisterNotifyCallback();
            // Plugins from the trayplugin folder pass their file name, which Popup stores in the
            // balloon data.
            PluginDlls.Instance.PluginEventDelegate += (pluginName, category, json) => Dispatcher.BeginInvoke(new Action(() => HandleNotify(pluginName, category, json)));
            PluginDlls.Instance.LoadPlugins();
            // SDK data goes to HandleGameSDK instead of HandleNotify.
            PluginGameSDKDll.Instance.GameSDKEvent += (s, data) => Dispatcher.BeginInvoke(new Action(() => HandleGameSDK(data)));
            PluginGameSDKDll.Instance.RegisterNotifyCallback();

            // Reports once right away; the timer then repeats the report hourly.
            EvvirioHelper.AutoReport();
            autoReportTimer = new DispatcherTimer { Interval = TimeSpan.FromHours(1) };
            autoReportTimer.Tick += (s, args) => EvvirioHelper.AutoReport();
            autoReportTimer.Start();
        }

        private void ExitItem_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true only on confirmation. A false or null result leaves the app
            // running.
            if (new WindowExitConfirm().ShowDialog() != true)
            {
                return;
            }

            // Teardown order: the timer is stopped so no report starts during exit, optimizer
            // changes are recovered, the monitoring thread ends, and each plugin source is
            // uninitialized. The icon is disposed before Shutdown so that it is removed from the
            // tray.
            autoReportTimer.Stop();
            Optimize.Instance.StartRecovery();
            PerformanceMonitoringBalloon.Instance.ExitRegThread();
            PluginDll.Instance.UnInitDll();
            PluginDlls.Instance.UnInitDlls();
            PluginGameSDKDll.Instance.UnInitDll();
            taskbarIcon.Dispose();
            Shutdown();
        }

        /// <summary>
        /// 显示气泡，duration 为秒，0 为不自动关闭
        /// </summary>
        private void ShowBalloon(UIElement balloon, int duration = 0)
        {
            // Seconds become milliseconds for the library, so 5 gives 5000. Zero or a negative
            // value gives null, and the balloon then stays until it is closed or replaced.
            taskbarIcon.ShowCustomBalloon(balloon, PopupAnimation.Slide, duration > 0 ? duration * 1000 : (int?)null);
        }

        private static BitmapImage ToImage(string url)
        {
            // A null or empty URL gives no image. A malformed URL makes the Uri constructor throw,
            // and the catch in HandleNotify logs it.
            return string.IsNullOrEmpty(url) ? null : new BitmapImage(new Uri(url));
        }

        /// <summary>
        /// 插件通知按分类交给对应的气泡
        /// </summary>
        private void HandleNotify(string pluginName, PluginNotifyCategory category, string json)
        {
            // Any exception in a branch, for example from parsing or from a missing nested object,
            // is logged with the category, and that notification is dropped.
            try
            {
                // GameCleanMemoryCompleted and GameModeChanged have no case here, so they are
                // ignored when a folder plugin sends them. The core plugin consumes them itself
                // before they would reach this method.
                switch (category)
                {
                    case PluginNotifyCategory.GameStarted:
                        GameStarted(JsonHelper.StringToObject<GameStartedAndEndedReceivedData>(json));
                        break;
                    case PluginNotifyCategory.GameEnded:
                        var endedGame = JsonHelper.StringToObject<GameStartedAndEndedReceivedData>(json);
                        // Removes every entry with the ended process id. If parsing gives null,
                        // the comparison is against null and nothing matches. Recovery and hiding
                        // both monitoring windows then run regardless of what the list still
                        // holds.
                        listStartedGame.RemoveAll(g => g.ProcessId == endedGame?.ProcessId);
                        Optimize.Instance.StartRecovery();
                        PerformanceMonitoringBalloon.Instance.HideWindow();
                        PerformanceMonitoringBalloon.Instance.HideAIWindow();
                        break;
                    case PluginNotifyCategory.ExternalDeviceChanged:
                        ExternalDeviceChanged(JsonHelper.StringToObject<GameExternalDeviceChangedReceivedData>(json));
                        break;
                    case PluginNotifyCategory.GameEndShowBall:
                        var gameEnd = JsonHelper.StringToObject<GameEndShowBallReceivedData>(json);
                        // No duration is passed, so this balloon stays until it is closed.
                        ShowBalloon(new StyleGameEndBalloon(new PopupData { Title = gameEnd.GameName }, gameEnd.Pirurl, "", gameEnd.GameHelperLevel));
                        break;
                    case PluginNotifyCategory.FuncPush:
                        FuncPush(JsonHelper.StringToObject<PushInfo>(json));
                        break;
                    case PluginNotifyCategory.SoftNotice:
                        // The notice fields sit inside the softNotice object of the push payload.
                        var notice = JsonHelper.StringToObject<PushInfo>(json).softNotice;
                        var noticeData = new PopupData { Id = notice.id, SoftId = notice.softId, Title = notice.title, Content = notice.description, StrategyTitle = notice.strategyTitle, Duration = notice.showDuration };
                        ShowBalloon(new StyleBigButtonBalloon(noticeData, notice.location, notice.noticeType), notice.showDuration);
                        break;
                    case PluginNotifyCategory.PushDouDou:
                        var douDou = JsonHelper.StringToObject<PushDouDouInfo>(json);
                        var douDouData = new PopupData { Title = douDou.title, Content = douDou.description, Logo = ToImage(douDou.iconUrl), CoverImage = ToImage(douDou.pictureUrl), Showlist = douDou.showlist, Duration = douDou.showDuration };
                        // notify_val is turned back into a JSON string for the balloon, or into an
                        // empty string when it is absent.
                        ShowBalloon(new StyleSmallIconBallon(douDouData, douDou.notify_val == null ? "" : JsonHelper.ObjectToString(douDou.notify_val)), douDou.showDuration);
                        break;
                    case PluginNotifyCategory.Feedback:
                        var feedback = JsonHelper.StringToObject<FeedbackInfo>(json);
                        // Feedback balloons have no timeout. Id is cast to int for PopupData.
                        ShowBalloon(new Style1Balloon(new PopupData { Id = (int)feedback.Id, StyleId = PopupStyleType.FeedBack, Title = feedback.Topic, Content = feedback.Detail, Logo = ToImage(feedback.Icon) }));
                        break;
                    case PluginNotifyCategory.Openvino:
                        PerformanceMonitoringBalloon.Instance.DrawOpenvinoData(JsonHelper.StringToObject<OpenvinoData>(json));
                        break;
                    case PluginNotifyCategory.Popup:
                        Popup(pluginName, JsonHelper.StringToObject<JsonPopupReceivedData>(json));
                        break;
                    case PluginNotifyCategory.AutoScan:
                        var autoScan = JsonHelper.StringToObject<JsonAutoScanData>(json);
                        ShowBalloon(new Style3Balloon(new PopupData { StyleId = PopupStyleType.AutoScanGame, Content = autoScan.content, IsInner = true }, "#/Index"));
                        break;
                    case PluginNotifyCategory.SpeedBall:
                        // 已被关闭或被其他气泡替换的球视为不存在
                        if (speedBalloon == null || TaskbarIcon.GetParentTaskbarIcon(speedBalloon) == null)
                        {
                            // Only this path creates a ball. While one is still shown, later
                            // SpeedBall notifications are not applied to it and are dropped.
                            var speed = JsonHelper.StringToObject<JsonSpeedBallReceivedData>(json);
                            var ball = speedBalloon = new SpeedBalloon(new SpeedBallData { Title = speed.title, Delay = speed.delay, Drop = speed.drop, Flowsum = speed.flowsum, Progress = speed.progress });
                            // Close may be raised off the UI thread, so the handler is queued. It
                            // closes the tray balloon only if this ball is still the attached one,
                            // so a balloon that replaced it stays open. It clears speedBalloon
                            // only if the field still points to this ball, so a newer ball is not
                            // lost.
                            ball.CloseEvent += () => Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (TaskbarIcon.GetParentTaskbarIcon(ball) != null)
                                {
                                    taskbarIcon.CloseBalloon();
                                }
                                if (speedBalloon == ball)
                                {
                                    speedBalloon = null;
                                }
                            }));
                            ShowBalloon(ball);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[App] [HandleNotify] category = {category}, ex = {ex.Message}");
            }
        }

        private void GameStarted(GameStartedAndEndedReceivedData game)
        {
            // Flags arrive as integers. Only 1 becomes true; any other value becomes false.
            // PerformanceMode and CustomModeName are copied as they are.
            GlobalCurrentStatus.PerformanceMode = game.PerformanceMode;
            GlobalCurrentStatus.SystemServiceOptimize = game.SystemServiceOptimize == 1;
            GlobalCurrentStatus.MemoryOptimizeSwitch = game.ClearMemory == 1;
            GlobalCurrentStatus.PerformMonitorSwitch = game.PerformanceMonitor == 1;
            GlobalCurrentStatus.Avoidtouch = game.Avoidtouch == 1;
            GlobalCurrentStatus.IsChangeThermalSuc = game.ChangeThermalSuc == 1;
            GlobalCurrentStatus.CustomModeName = game.CustomModeName;
            GlobalCurrentStatus.OverDrive = game.over_drive == 1;
            GlobalCurrentStatus.SoundLight = game.sound_light == 1;
            GlobalCurrentStatus.GameBoost = game.game_boost == 1;

            var gameInfo = new GameInfo { ProcessName = game.ProcessName, GameName = game.GameName, ProcessId = game.ProcessId, PerformanceMonitor = game.PerformanceMonitor, Avoidtouch = game.Avoidtouch };
            // The game is added before the balloon is built, and the balloon receives this same
            // list. It therefore sees the new game and any later removal.
            listStartedGame.Add(gameInfo);

            if (game.ShowAssistant == 1)
            {
                var balloon = new GameAccelerateBalloon { ListStartedGame = listStartedGame, CurrentGameInfo = gameInfo };
                // size is in MB, so 512 produces the text for 512MB. The result balloon closes
                // after 3 seconds and, since it is shown through the same icon, takes the place of
                // the accelerate balloon.
                balloon.KillProcessReleaseMemoryCompletedEvent += (s, size) => ShowBalloon(new KillProcessReleaseMemoryBalloon { BalloonText = $"已释放 {size}MB 内存" }, 3);
                ShowBalloon(balloon);
            }
            else
            {
                // Without the assistant balloon, acceleration runs in the background instead.
                Optimize.Instance.AccelerateBackground();
            }

            // Monitoring is shown only when the game's own flag is 1, independently of
            // ShowAssistant.
            if (game.PerformanceMonitor == 1)
            {
                PerformanceMonitoringBalloon.Instance.ShowWindow(false);
            }
        }

        /// <summary>
        /// 新接入的已知外设：保存，并提示打开或安装外设程序
        /// </summary>
        private void ExternalDeviceChanged(GameExternalDeviceChangedReceivedData changed)
        {
            var listExternalDevice = new ExternalDeviceInfoList();
            listExternalDevice.AddItemsFromExternalDeviceData(ExternalDeviceDataOperation.Read());
            // The saved count lets the file be written only when something was added.
            var savedCount = listExternalDevice.Count;
            // A missing device list is treated as empty. Example: two devices are saved, three new
            // known devices arrive, and the program path is found. The first device is added, its
            // balloon is shown and the loop stops. The count is then 3, so only that device is
            // saved, and the other two wait for a later notification.
            foreach (var device in changed.EnumLZPeripheralDev ?? new List<Device>())
            {
                var info = ExternalDeviceInfo.Create(device, changed.action);
                // A null from Create and a device already in the list are both skipped without a
                // balloon.
                if (info == null || listExternalDevice.Contains(info))
                {
                    continue;
                }

                // The device is added before the balloon decision. If neither branch below shows a
                // balloon, as when no path is registered and LACNeverNotify is 1, the loop
                // continues and later devices are added as well.
                listExternalDevice.Add(info);
                // 托盘一次只显示一个气泡：其后的外设不保存，留给下一次通知
                if (!string.IsNullOrEmpty(RegistryHelper.Instance.GetLACPath()))
                {
                    ShowBalloon(new ExternalDeviceBalloon(info) { BalloonText = "点击打开外设管理程序，管理此外设的设置。" });
                    break;
                }
                else if (RegistryHelper.Instance.GetRegistryIntDataForKey("LACNeverNotify") != 1)
                {
                    // The balloon receives the same list object that is saved below.
                    ShowBalloon(new LACInstallBalloon(info, listExternalDevice, LACInstallStatus.Notify));
                    break;
                }
            }
            if (listExternalDevice.Count > savedCount)
            {
                listExternalDevice.SaveExternalDeviceData();
            }
        }

        private void FuncPush(PushInfo push)
        {
            // funcPush must be present. Otherwise the member access throws, and the catch in
            // HandleNotify logs it.
            var funcPush = push.funcPush;
            var data = new PopupData { Id = funcPush.id, Title = funcPush.title, Content = funcPush.description, StrategyTitle = funcPush.strategyTitle, IsInner = funcPush.inner, CoverImage = ToImage(funcPush.pictureUrl), Duration = funcPush.showDuration };
            // ShowType values 1 to 4 each pick a balloon style, and any other value shows nothing.
            // Every style gets the same duration in seconds.
            switch (push.ShowType)
            {
                case 1:
                    ShowBalloon(new Style3Balloon(data, funcPush.location), data.Duration);
                    break;
                case 2:
                    ShowBalloon(new StyleComImgBalloon(data, funcPush.location), data.Duration);
                    break;
                case 3:
                    ShowBalloon(new StyleSpecialImageBalloon(data, funcPush.location), data.Duration);
                    break;
                case 4:
                    // Only this style also receives the push's source.
                    ShowBalloon(new Style4Balloon(data, funcPush.location, funcPush.source), data.Duration);
                    break;
            }
        }

        private void Popup(string pluginName, JsonPopupReceivedData popup)
        {
            // pluginName is null for the core plugin and is the file name for a folder plugin.
            var data = new PopupData { Title = popup.title, Content = popup.content, Duration = popup.duration, StyleId = popup.style_id, Action = popup.action, ButtonText = popup.button_text, PluginName = pluginName };
            // Styles without a case here, such as AutoScanGame and FeedBack, show nothing.
            switch (popup.style_id)
            {
                case PopupStyleType.Style1:
                    ShowBalloon(new Style1Balloon(data), data.Duration);
                    break;
                case PopupStyleType.Style2:
                    ShowBalloon(new Style2Balloon(data), data.Duration);
                    break;
                case PopupStyleType.StyleCharacters:
                    // This style is not shown through the tray icon. It takes only the content
                    // text, and duration is not used.
                    new StyleCharactersBalloon(popup.content).ShowBalloon();
                    break;
                case PopupStyleType.DownloadExit:
                    ShowBalloon(new DownloadExitBalloon(data, popup.action), data.Duration);
                    break;
            }
        }

        /// <summary>
        /// 游戏 SDK 通知交给游戏伙伴弹窗
        /// </summary>
        private void HandleGameSDK(GameSDKReceivedData data)
        {
            // TaskAction 1 shows the partner balloon for any status. TaskAction 2 shows it for
            // status 1, 2 or 4 and calls CompleteUnstall for status 3. Any other pair, such as
            // action 2 with status 5, does nothing.
            if (data.TaskAction == 1 || (data.TaskAction == 2 && (data.TaskActionStatus == 1 || data.TaskActionStatus == 2 || data.TaskActionStatus == 4)))
            {
                StyleGamePartnerBallon.Instance.ShowBalloon(data);
            }
            else if (data.TaskAction == 2 && data.TaskActionStatus == 3)
            {
                StyleGamePartnerBallon.Instance.CompleteUnstall();
            }
        }
    }
}

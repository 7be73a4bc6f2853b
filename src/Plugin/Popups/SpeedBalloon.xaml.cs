/*
 * Tray balloon that hosts a SpeedBall and keeps it in step with plugin notifications. While loaded
 * it listens to PluginDlls.Instance.PluginEventDelegate. Each SpeedBall notification is parsed
 * into JsonSpeedBallReceivedData and copied onto the SpeedBallData that is the ball's DataContext,
 * and its status then either switches the ball to Completed or raises CloseEvent. The subscription
 * is added on Loaded and removed on Unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GarriTra.Util;
using GarriTra.Plugin.Model;
using H.NotifyIcon;
using GarriTra.Plugin.Model.JsonData;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// SpeedBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedBalloon : UserControl
    {
        /// <summary>
        /// Shared with the SpeedBall as its DataContext; the event handler writes into this object
        /// rather than into the control.
        /// </summary>
        private SpeedBallData data;

        /// <summary>
        /// Raised when a Close status arrives; the balloon does not close itself on that status, so
        /// a subscriber has to remove it.
        /// </summary>
        internal event CloseDelegate CloseEvent;

        public SpeedBalloon(SpeedBallData data)
        {
            InitializeComponent();

            this.data = data;

            this.Loaded += SpeedBalloon_Loaded;
            this.Unloaded += SpeedBalloon_Unloaded;
        }

        private void SpeedBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            // The ball starts at Unknow, so setting Progress here fades in its progress panel.
            PluginDlls.Instance.PluginEventDelegate += Instance_PluginEventDelegate;
            speedBall.DataContext = data;
            speedBall.Status = SpeedBallStatue.Progress;
        }

        private void SpeedBalloon_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with the subscription in Loaded, so the singleton stops calling into a balloon
            // that has been unloaded.
            PluginDlls.Instance.PluginEventDelegate -= Instance_PluginEventDelegate;
        }
        private void Instance_PluginEventDelegate(string pluginName, PluginNotifyCategory category, string jsonData)
        {
            // Dispatcher.Invoke runs the update synchronously on the UI thread and blocks the
            // notifying thread until it finishes, because speedBall.Status may only be set on that
            // thread.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                if (category != PluginNotifyCategory.SpeedBall)
                {
                    return;
                }
                JsonSpeedBallReceivedData speedBallData = JsonHelper.StringToObject<JsonSpeedBallReceivedData>(jsonData);
                // A null result drops the notification without touching the data.
                if (speedBallData == null)
                {
                    return;
                }

                // Fields are copied before the status switch, so even a Close notification updates
                // the data first.
                data.Title = speedBallData.title;
                data.Delay = speedBallData.delay;
                data.Drop = speedBallData.drop;
                data.Flowsum = speedBallData.flowsum;
                data.Progress = speedBallData.progress;

                // A status other than these three cases changes nothing beyond the copied fields.
                switch (speedBallData.status)
                {
                    case SpeedBallStauts.Speeding:
                        {
                            LogHelper.Log($"[SpeedBalloon] [Instance_PluginEventDelegate] 更新加速球进度：progress = {speedBallData.progress}");
                            break;
                        }
                    case SpeedBallStauts.Completed:
                        {
                            LogHelper.Log($"[SpeedBalloon] [Instance_PluginEventDelegate] 修改加速球状态：speedball_statue = {SpeedBallStatue.Completed}");
                            // This only skips a redundant set; the dependency property raises no
                            // OnStatusChanged for an equal value anyway.
                            if (speedBall.Status != SpeedBallStatue.Completed)
                            {
                                speedBall.Status = SpeedBallStatue.Completed;
                            }
                            break;
                        }
                    case SpeedBallStauts.Close:
                        {
                            LogHelper.Log($"[SpeedBalloon] [Instance_PluginEventDelegate] 关闭加速球。");
                            if (CloseEvent != null)
                            {
                                CloseEvent();
                            }
                            break;
                        }
                }
            }));
        }

        /// <summary>
        /// Closes through the parent TaskbarIcon when there is one, and runs Utils.CleanTrayMemory
        /// in either case.
        /// </summary>
        private void CloseBalloon()
        {
            TaskbarIcon taskbar = TaskbarIcon.GetParentTaskbarIcon(this);
            if (taskbar != null)
            {
                taskbar.CloseBalloon();
            }
            Utils.CleanTrayMemory();
        }

        #region 界面事件

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
        }

        #endregion
    }
}

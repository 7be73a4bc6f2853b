/*
 * Tray balloon control bound to a PopupData instance. The constructor sizes the balloon from the
 * popup's text, and the data becomes the DataContext only once the control has loaded. Visibility
 * changes update the shared GlobalCurrentStatus.IsTipsDisplaying flag and send a show event. Each
 * button reports a click type through ReportData and closes the balloon, and the two action
 * buttons also pass false or true to PluginDll.Instance.HandleDownloadExitEvent.
 */
using H.NotifyIcon;
using System.Windows;

using GarriTra.Model;
using GarriTra.Util;
using System.Collections.Generic;
using System.Windows.Controls;
using GarriTra.Plugin.Model;
using System;
using System.Web;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// DownloadExitBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadExitBalloon : UserControlEx
    {
        /// <summary>
        /// Height grows by 24 for a long content and by another 24 for a long title, after halving
        /// GetTextLength with integer division: a content length of 40 gives 20 &gt; 19 and adds
        /// 24, while 39 gives 19 and adds nothing, and both texts long adds 48. A null data,
        /// content or title skips the matching check.
        /// </summary>
        public DownloadExitBalloon(PopupData data, string location)
        {
            mlocation = location;
            InitializeComponent();
            this.data = data;
            if (data != null)
            {
                if (data.Content != null && GarriTra.Util.Utils.GetTextLength(data.Content) / 2 > 19)
                {
                    this.Height += 24;
                }
                if (data.Title != null && GarriTra.Util.Utils.GetTextLength(data.Title) / 2 > 15)
                {
                    this.Height += 24;
                }
            }
            // DataContext is assigned in the Loaded handler, so bindings see the data only after
            // the control has loaded.
            this.Loaded += DownloadExitBalloon_Loaded;
            this.IsVisibleChanged += DownloadExitBalloon_IsVisibleChanged;
        }
        /// <summary>
        /// Keeps GlobalCurrentStatus.IsTipsDisplaying equal to the balloon's visibility and tracks
        /// a page view each time it becomes visible; any exception is logged and swallowed, so the
        /// visibility change itself goes ahead.
        /// </summary>
        private void DownloadExitBalloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool isShow = (bool)e.NewValue;
                GlobalCurrentStatus.IsTipsDisplaying = isShow;
                LogHelper.Log($"[DownloadExitBalloon] [DownloadExitBalloon_IsVisibleChanged]  isShow = {isShow}");

                if (isShow)
                {
                    EvvirioHelper.TrackEvent("LZ_myGames", "LZ_loadGameExitTrayPopupShow", "pv", null);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[DownloadExitBalloon] [DownloadExitBalloon_IsVisibleChanged]  ex = " + ex.Message);
            }
        }

        private void DownloadExitBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = data;
        }
        /// <summary>
        /// Holds the location passed to the constructor; in this file it is read only for the log
        /// line in Btn_Click.
        /// </summary>
        private string mlocation = "";
        /// <summary>
        /// Sends one click event whose clickType tells the buttons apart: "1" for Btn, "2" for
        /// exit, "3" for close.
        /// </summary>
        private void ReportData(string type)
        {
            LogHelper.Log($"[DownloadExitBalloon] 大数据上报 ReportData type = {type}");
            Dictionary<string, string> eventData = new Dictionary<string, string>()
                {
                    {"clickType", type }
                };
            EvvirioHelper.TrackEvent("LZ_myGames", "LZ_loadGameExitTrayPopupClick", "click", eventData);
        }

        #region 界面事件

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            ReportData("3");
        }

        /// <summary>
        /// When the control has no parent TaskbarIcon nothing is closed, but Utils.CleanTrayMemory
        /// still runs.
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

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Passes false, where btnExit_Click passes true, and does so before the balloon
            // closes.
            PluginDll.Instance.HandleDownloadExitEvent(false);
            CloseBalloon();
            LogHelper.Log($"[DownloadExitBalloon] [Btn_Click]  mlocation = {mlocation}");
            ReportData("1"); 
        }
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Reports two events, the exit click type and a process click with status "5", before
            // handing true to HandleDownloadExitEvent.
            ReportData("2");

            Dictionary<string, string> eventTypeData = new Dictionary<string, string>()
                {
                    {"status", "5"}
                };
            EvvirioHelper.TrackEvent("LZ_myGames", "LZ_loadGameProcessClick", "click", eventTypeData);


            PluginDll.Instance.HandleDownloadExitEvent(true);
            CloseBalloon();
        }

        #endregion

        #region 拖动
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        #endregion

        #region 启动LegionZone主程序


        /// <summary>
        /// 打开主程序
        /// </summary>
        private void OpenLegionZone(string location, bool isSettingClick = false)
        {
            try
            {
                // With isSettingClick the location follows a '#' after index.html, so location
                // "abc" yields the base path plus localhtml\index.html#abc; otherwise it is
                // appended directly after index.html. The from value switches between the two
                // LegionZoneFromType names, and the URL is path-encoded before it goes into the
                // --url argument.
                string url = Utils.GetBasePath() + (isSettingClick? @"localhtml\index.html#" : @"localhtml\index.html") + location;
                string value1 = isSettingClick ? $"{LegionZoneFromType.ftPushPopup_setting}" : $"{LegionZoneFromType.ftPushPopup}";
                string arguments = @" --url=" + HttpUtility.UrlPathEncode(url) + " --from=" + value1;
                LogHelper.Log($"[DownloadExitBalloon]  arguments：{arguments}");
                Utils.OpenLegionZoneByBallons(arguments, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log("[DownloadExitBalloon]  启动 OpenLegionZone 主程序异常：ex = " + ex.Message);
            }
        }

        #endregion
    }
}

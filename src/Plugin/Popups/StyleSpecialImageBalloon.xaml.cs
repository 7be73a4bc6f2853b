/*
 * Shows a special image balloon bound to a PopupData, with the same close and tracking flow as the
 * image balloon. It uses a simpler navigation path. Content clicks open mlocation and the settings
 * button opens the settings page, both only through Utils.OpenLegionZoneByBallons with
 * command-line arguments, with no browser branch and no running-window check. CloseBalloon sets
 * isClickBtnClose first, so only hides not caused by the user report type 2.
 */
using H.NotifyIcon;
using GarriTra.Plugin.Model;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Web;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// 特殊图片气泡
    /// </summary>
    public partial class StyleSpecialImageBalloon : UserControlEx
    {
        /// <summary>
        /// Navigation target for content clicks; an empty value means a click only closes the
        /// balloon.
        /// </summary>
        private string mlocation = "";

        /// <summary>
        /// Set before hiding by CloseBalloon, so the visibility handler skips the automatic-close
        /// report.
        /// </summary>
        private bool isClickBtnClose = false;
        public StyleSpecialImageBalloon(PopupData data, string location)
        {
            mlocation = location;
            InitializeComponent();
            this.data = data;
            this.Loaded += StyleSpecialImageBalloon_Loaded;
            this.IsVisibleChanged += StyleSpecialImageBalloon_IsVisibleChanged;

        }
        private void StyleSpecialImageBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = data;
        }
        private void StyleSpecialImageBalloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var isShow = (bool)e.NewValue;
                GlobalCurrentStatus.IsTipsDisplaying = isShow;

                LogHelper.Log($"[{nameof(StyleSpecialImageBalloon)}] [IsVisibleChanged]  isShow = {isShow}");

                //上报大数据
                if (!isShow && !isClickBtnClose)
                {
                    // Only hides that did not go through CloseBalloon are reported as type 2.
                    ReportData("2");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[{nameof(StyleSpecialImageBalloon)}] [IsVisibleChanged]  ex = {ex.Message}");
            }
        }
        /// <summary>
        /// Click event with the strategy title as policy name, and policy type "1" for a scene push
        /// or "2" otherwise.
        /// </summary>
        private void ReportData(string type)//1 关闭  2 自己关闭   3 跳转  4 设置  
        {
            var title = "";
            if (data != null)
            {
                title = data.StrategyTitle;
            }
            LogHelper.Log($"StyleSpecialImageBalloon] 大数据上报 ReportData type = {type }");
            var dicption = new Dictionary<string, string> { { "id", $"{data.Id}" ?? "" }, { "featurePushPopupClickType", type }, { "featurePushPolicyname", title }, { "featurePushPolicytype", data.isScenePush ? "1" : "2" }, { "softID", "" } };
            EvvirioHelper.TrackEvent("LZ_appBasicAbility", "LZ_featurePushPopupClick", "click", dicption);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            //上报大数据
            ReportData("1");
        }
        private void CloseBalloon()
        {
            isClickBtnClose = true;
            TaskbarIcon.GetParentTaskbarIcon(this)?.CloseBalloon();
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseBalloon();
            LogHelper.Log($"[StyleHaveImageBalloonBalloon] [{nameof(Grid_MouseLeftButtonDown)}]  mlocation = {mlocation}");
            // With an empty location the balloon closes without navigating and reports nothing.
            if (!"".Equals(mlocation))
            {
                OpenLegionZone(mlocation);
                ReportData("3");
            }
        }
        private void OpenLegionZone(string location, bool isSettingClick = false)
        {
            try
            {
                // Settings targets become a fragment after index.html, while others are appended
                // directly after it.
                string url = Utils.GetBasePath() + (isSettingClick ? @"localhtml\index.html#" : @"localhtml\index.html") + location;
                // The source is the plain push-popup value even for scene pushes, and neither
                // value gets a trailing null character.
                string from = isSettingClick ? $"{LegionZoneFromType.ftPushPopup_setting}" : $"{LegionZoneFromType.ftPushPopup}";
                var arguments = $" --url={HttpUtility.UrlPathEncode(url)} --from={from}";
                LogHelper.Log("[StyleHaveImageBalloonBalloon]  arguments：" + arguments);
                Utils.OpenLegionZoneByBallons(arguments, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[{nameof(StyleSpecialImageBalloon)}]  启动 {nameof(OpenLegionZone)} 主程序异常：ex = {ex.Message}");
            }
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            //上报大数据
            ReportData("4");

            // Closing and reporting type 4 happen before the launch, so a launch failure is only
            // logged.
            OpenLegionZone("/Index?isSetUp=1", true);
        }
    }
}

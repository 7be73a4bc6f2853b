/*
 * Tray balloon for the performance-monitor popup that sizes itself to its content, closes itself
 * on clicks and launches LegionZone. The launch passes a hash-route URL, a --from source and a
 * --gameendtype taken from the constructor. CloseBalloon sets isClickBtnClose, and the visibility
 * handler combines that flag with isExitReport to decide whether a hide counts as passive. Passive
 * hides also raise the ClickCountForTwo registry counter, which stops at 4.
 */
using GarriTra.Common;
using GarriTra.Plugin.Model;
using GarriTra.Util;
using System;
using System.Web;
using System.Windows;
using System.Windows.Input;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// Style4Balloon.xaml 的交互逻辑
    /// </summary>
    public partial class Style4Balloon : UserControlEx
    {
        /// <summary>
        /// CloseBalloon sets this; while it is false, a hide is treated as passive.
        /// </summary>
        private bool isClickBtnClose = false;//是否被点击了关闭按钮，主动关闭弹窗
        /// <summary>
        /// The close and settings buttons set this before closing.
        /// </summary>
        private bool isExitReport = false;
        /// <summary>
        /// The constructor overwrites this, and it is passed on as --gameendtype.
        /// </summary>
        private int mType = 2;//2 手动启动  1 扫描加游戏
        public Style4Balloon(PopupData data, string location, int type)
        {
            mlocation = location;
            mType = type;
            this.InitializeComponent();
            this.data = data;
            // When data or Content is null, the height keeps its XAML value.
            if (data != null && data.Content != null)
            {
                //长度超出19， 说明超过两行了，高度需要变
                if (Utils.GetTextLength(data.Content) / 2 > 19)
                {
                    // A halved length over 19 (a length of 40 or more) picks the taller 148
                    // layout; anything else uses 124.
                    this.Height = 148;
                }
                else
                {
                    this.Height = 124;
                }
            }

            this.Loaded += new RoutedEventHandler(Style4Balloon_Loaded);
            this.IsVisibleChanged += Style4Balloon_IsVisibleChanged;
        }

        private void Style4Balloon_Loaded(object sender, RoutedEventArgs e)
        {

            this.DataContext = data;
        }


        private void Style4Balloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool isShow = (bool)e.NewValue;
                GlobalCurrentStatus.IsTipsDisplaying = isShow;
                LogHelper.Log(string.Format("[Style4Balloon] [Style4Balloon_IsVisibleChanged]  isShow = {0}", isShow));
                if (!isShow)
                {
                    if (!isExitReport && !isClickBtnClose)
                    {
                        ReportData(2);
                    }
                    if (!isClickBtnClose)
                    {
                        // Only hides not made through CloseBalloon reach this counter.
                        int count = RegistryHelper.Instance.GetRegistryIntDataForKey("ClickCountForTwo");
                        LogHelper.Log(string.Format("[Style4Balloon] [Style4Balloon_IsVisibleChanged]  ClickCountForTwo = {0}", count));
                        // The counter increments only while the stored value is 3 or less, so it
                        // stops at 4: 3 becomes 4, and 4 stays 4.
                        if (count <= 3)
                        {
                            RegistryHelper.Instance.SetRegistryIntDataForKey("ClickCountForTwo", ++count);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("[Style4Balloon] [Style4Balloon_IsVisibleChanged]  ex = " + ex.Message);
            }
        }

        private void ReportData(int clickType)
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            isExitReport = true;
            CloseBalloon();
            ReportData(1);
        }

        private void CloseBalloon()
        {
            isClickBtnClose = true;
            var taskbarIcon = H.NotifyIcon.TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon?.CloseBalloon();
            Utils.CleanTrayMemory();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void OpenLegionZone(string location, bool isSettingClick = false)
        {
            try
            {
                // Always uses the '#' route, so location "/Index?isSetUp=1" gives
                // ...index.html#/Index?isSetUp=1 before encoding.
                string newLocation = Utils.GetBasePath() + "localhtml\\index.html#" + location;
                string from = isSettingClick ? string.Format("{0}", LegionZoneFromType.perfMPopup_setting) : string.Format("{0}", LegionZoneFromType.perfMPopup);
                // --gameendtype carries mType, and the whole URL is path-encoded.
                string arguments = string.Format(" --url={0} --from={1} --gameendtype={2}", HttpUtility.UrlPathEncode(newLocation), from, mType);
                LogHelper.Log("[Style4Balloon]  arguments：" + arguments);
                Utils.OpenLegionZoneByBallons(arguments, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log("[Style4Balloon]  启动 OpenLegionZone 主程序异常：ex = " + ex.Message);
            }
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            isExitReport = true;
            CloseBalloon();
            OpenLegionZone("/Index?isSetUp=1", true);
            ReportData(3);
        }

        private string mlocation = "";
        /// <summary>
        /// The main click launches with perfMPopup as --from, apart from the settings button.
        /// </summary>
        private void btnClick(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            // mlocation is passed as it is, so an empty string still launches the bare index.html#
            // page.
            OpenLegionZone(mlocation);
            ReportData(4);
        }
    }
}

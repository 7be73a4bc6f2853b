/*
 * Tray balloon shown after a game ends, with a game image, a grade icon and a percentage written
 * into the shared PopupData before binding. Clicks close the balloon, send an
 * LZ_perfMonitPopupClick tracking event with a numeric click type, and may launch LegionZone with
 * --gameendtype=1. Here CloseBalloon does not set isClickBtnClose; only the detail button does. So
 * closes by the close and settings buttons still count as passive hides for the ClickCountForOne
 * registry counter, while isExitReport keeps them from reporting type 2.
 */
using GarriTra.Common;
using GarriTra.Plugin.Model;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// StyleGameEndBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class StyleGameEndBalloon : UserControlEx
    {
        private bool isClickBtnClose = false;//是否被点击了关闭按钮，主动关闭弹窗
        private bool isExitReport = false;
        private string mlocation = "";

        public StyleGameEndBalloon(PopupData data, string location, string picUri, string gameHelperLevel)
        {
            // The height is set here, before InitializeComponent, when the halved content length
            // exceeds 19 (a length of 40 or more).
            if (data != null && data.Content != null)
            {
                //长度超出19， 说明超过两行了，高度需要变
                if (Utils.GetTextLength(data.Content) / 2 > 19)
                {
                    this.Height = 110;
                }
            }
            mlocation = location;

            this.InitializeComponent();
            this.data = data;
            // data must be assigned first, because UpdateScore writes the image and percentage
            // fields into it before Loaded binds it.
            UpdateScore(picUri, gameHelperLevel);

            this.Loaded += new RoutedEventHandler(StyleGameEndBalloon_Loaded);
            this.IsVisibleChanged += StyleGameEndBalloon_IsVisibleChanged;
        }

        private void StyleGameEndBalloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool isShow = (bool)e.NewValue;
                GlobalCurrentStatus.IsTipsDisplaying = isShow;
                LogHelper.Log(string.Format("[StyleGameEndBalloon] [StyleGameEndBalloon_IsVisibleChanged]  isShow = {0}", isShow));
                if (!isShow)
                {
                    if (!isExitReport && !isClickBtnClose)
                    {
                        ReportData(2);
                    }
                    if (!isClickBtnClose)
                    {
                        int count = RegistryHelper.Instance.GetRegistryIntDataForKey("ClickCountForOne");
                        LogHelper.Log(string.Format("[StyleGameEndBalloon] [StyleGameEndBalloon_IsVisibleChanged]  ClickCountForOne = {0}", count));
                        if (count <= 3)
                        {
                            RegistryHelper.Instance.SetRegistryIntDataForKey("ClickCountForOne", ++count);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("[StyleGameEndBalloon] [StyleGameEndBalloon_IsVisibleChanged]  ex = " + ex.Message);
            }
        }

        private void StyleGameEndBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = data;
        }

        /// <summary>
        /// Returns 1 to 5: a base of 1, plus one per enabled option, counted only while
        /// PerformMonitorSwitch is on. For example, with the switch on, PerformanceMode 3 and
        /// OverDrive on but the other two options off, the result is 1 + 1 + 1 = 3. With the switch
        /// off it is 1.
        /// </summary>
        private int getScoreGrade()
        {
            int score = 1;//基础分
            if (GlobalCurrentStatus.PerformMonitorSwitch)
            {
                // Any performance mode other than 1 and 2 earns a point.
                if (GlobalCurrentStatus.PerformanceMode != 1 && GlobalCurrentStatus.PerformanceMode != 2)
                {
                    score++;
                }
                if (GlobalCurrentStatus.OverDrive)
                {
                    score++;
                }
                if (GlobalCurrentStatus.MemoryOptimizeSwitch)
                {
                    score++;
                }
                if (GlobalCurrentStatus.SystemServiceOptimize)
                {
                    score++;
                }
            }
            return score;
        }

        private void UpdateScore(string picUri, string gameHelperLevel)
        {
            try
            {
                //设置分数
                string gameImage = picUri;
                // An empty picUri falls back to the packaged default image. A null one makes new
                // Uri throw, which the catch logs, leaving GameBackground and the grade fields
                // unset.
                if ("".Equals(gameImage))
                {
                    gameImage = "pack://application:,,,/images/default_game_bg.png";
                }
                data.GameBackground = new BitmapImage(new Uri(gameImage));
                Random rdm = new Random();
                LogHelper.Log("[UpdateScore]   GameHelperLevel = " + gameHelperLevel);
                // Each grade picks an icon and a random percentage from a band of four values,
                // because Random.Next excludes its upper bound: S gives 90–93% and D gives 70–73%.
                // Any other level leaves ScoreBackground and Percentage unchanged.
                if (gameHelperLevel == "S")
                {
                    data.ScoreBackground = new BitmapImage(new Uri("pack://application:,,,/images/icon_s.png"));
                    data.Percentage = rdm.Next(90, 94) + "%";
                }
                else if (gameHelperLevel == "A")
                {
                    data.ScoreBackground = new BitmapImage(new Uri("pack://application:,,,/images/icon_a.png"));
                    data.Percentage = rdm.Next(85, 89) + "%";
                }
                else if (gameHelperLevel == "B")
                {
                    data.ScoreBackground = new BitmapImage(new Uri("pack://application:,,,/images/icon_b.png"));
                    data.Percentage = rdm.Next(80, 84) + "%";
                }
                else if (gameHelperLevel == "C")
                {
                    data.ScoreBackground = new BitmapImage(new Uri("pack://application:,,,/images/icon_c.png"));
                    data.Percentage = rdm.Next(75, 79) + "%";
                }
                else if (gameHelperLevel == "D")
                {
                    data.ScoreBackground = new BitmapImage(new Uri("pack://application:,,,/images/icon_d.png"));
                    data.Percentage = rdm.Next(70, 74) + "%";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("[UpdateScore]   ex = " + ex.Message);
            }
        }

        private void ReportData(int clickType)
        {
            LogHelper.Log(string.Format("[StyleGameEndBalloon] 大数据上报 ReportData UserType = 1, clickType = {0}", clickType));
            // perfMPopupUserProperty is always "1". The calls in this class use clickType 1 for
            // close, 2 for a passive hide, 3 for settings and 4 for details.
            var thrData2 = new Dictionary<string, string>() { { "perfMPopupUserProperty", "1" }, { "perfMPopupClickType", clickType.ToString() ?? "" } };
            EvvirioHelper.TrackEvent("LZ_appBasicAbility", "LZ_perfMonitPopupClick", "click", thrData2);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            isExitReport = true;
            CloseBalloon();
            ReportData(1);
        }

        /// <summary>
        /// This does not touch isClickBtnClose, so each caller decides how the hide that follows is
        /// counted.
        /// </summary>
        private void CloseBalloon()
        {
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

                // location is path-encoded before it joins the '#' route, and then the whole
                // string is path-encoded for --url.
                string newLocation = Utils.GetBasePath() + "localhtml\\index.html#" + HttpUtility.UrlPathEncode(location);
                string from = isSettingClick ? string.Format("{0}", LegionZoneFromType.perfMPopup_setting) : string.Format("{0}", LegionZoneFromType.perfMPopup);
                // --gameendtype is fixed at 1 here.
                string arguments = " --url=" + HttpUtility.UrlPathEncode(newLocation) + " --from=" + from + " --gameendtype=1";
                LogHelper.Log("[StyleGameEndBalloon]  arguments：" + arguments);
                Utils.OpenLegionZoneByBallons(arguments, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log("[StyleGameEndBalloon]  启动 OpenLegionZone 主程序异常：ex = " + ex.Message);
            }
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            isExitReport = true;
            CloseBalloon();
            OpenLegionZone("/Index?isSetUp=1", true);
            ReportData(3);
        }

        private void btnShowDetial(object sender, RoutedEventArgs e)
        {
            // Set before closing, so the hide neither reports type 2 nor raises ClickCountForOne.
            isClickBtnClose = true;
            CloseBalloon();
            OpenLegionZone(mlocation);
            ReportData(4);
        }
    }
}

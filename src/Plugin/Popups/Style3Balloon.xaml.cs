/*
 * Tray balloon that shows a PopupData, grows to fit its title and content, and on user actions
 * closes itself, sends a tracking event and opens a target. Every button and the grid click call
 * CloseBalloon first, which sets isClickBtnClose so the visibility handler can tell a user close
 * from any other hide. ReportData picks one of two tracking events based on mShowType, which the
 * constructor copies from data.StyleId. OpenLegionZone does one of three things: opens an external
 * http(s) link in the shell, sends a WM_COPYDATA message to a running LegionZone window, or
 * launches LegionZone with --url and --from arguments.
 */
using GarriTra.Common;
using GarriTra.Model;
using GarriTra.Plugin.Model;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// Style3Balloon.xaml 的交互逻辑
    /// </summary>
    public partial class Style3Balloon : UserControlEx
    {
        /// <summary>
        /// CloseBalloon sets this; once it is true, the hide that follows no longer reports type
        /// "2".
        /// </summary>
        private bool isClickBtnClose = false;//是否被点击了关闭按钮，主动关闭弹窗
        /// <summary>
        /// The constructor overwrites this with data.StyleId. ReportData and OpenLegionZone branch
        /// on whether it equals PopupStyleType.AutoScanGame.
        /// </summary>
        private PopupStyleType mShowType = 0;//1自动扫描 2推送弹窗  

        public Style3Balloon(PopupData data, string location)
        {
            // An empty location makes Btn_Click and the grid click skip both opening and
            // reporting.
            mlocation = location;
            this.InitializeComponent();
            this.data = data;
            if (data != null)
            {
                // Adds one 24-unit step when the halved length exceeds 19. With integer division
                // that needs a length of 40 or more: 40/2 = 20 adds 24, while 39/2 = 19 adds
                // nothing.
                if (data.Content != null && Utils.GetTextLength(data.Content) / 2 > 19)
                {
                    this.Height = this.Height + 24;
                }

                // The title uses its own threshold of 15, so it needs a length of 32 or more. Both
                // checks can apply, adding 48 in total.
                if (data.Title != null && Utils.GetTextLength(data.Title) / 2 > 15)
                {
                    this.Height = this.Height + 24;
                }
            }
            mShowType = data.StyleId;

            this.Loaded += new RoutedEventHandler(Style3Balloon_Loaded);
            // Hides are watched so that closes not made through CloseBalloon still get reported.
            this.IsVisibleChanged += Style3Balloon_IsVisibleChanged;
        }

 

        private void Style3Balloon_Loaded(object sender, RoutedEventArgs e)
        {
            // The XAML bindings read from data once the control has loaded.
            this.DataContext = data;
        }

        private void Style3Balloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool isShow = (bool)e.NewValue;
                // Keeps the shared display flag in step with this balloon's visibility.
                GlobalCurrentStatus.IsTipsDisplaying = isShow;
                LogHelper.Log(string.Format("[Style3Balloon] [Style3Balloon_IsVisibleChanged]  isShow = {0}", isShow));
                if (!isShow)
                {
                    // Only a hide that did not go through CloseBalloon reports "2". For auto-scan
                    // popups, ReportData then returns without tracking anything.
                    if (!isClickBtnClose)
                    {
                        ReportData("2");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("[Style3Balloon] [Style3Balloon_IsVisibleChanged]  ex = " + ex.Message);
            }
        }
        /// <summary>
        /// Maps an internal click code to a tracking event. For auto-scan popups, codes 1, 3, 4 and
        /// 5 become clickType 3, 1, 4 and 2, code 2 is dropped, and any other code is sent as 0.
        /// Other popups send the code unchanged, together with the popup id, the strategy title and
        /// the push kind.
        /// </summary>
        private void ReportData(string type)
        {
            if (mShowType == PopupStyleType.AutoScanGame)
            {
                LogHelper.Log("[Style3Balloon]  只处理自动扫描的打点 type = " + type);

                string addType = "0";
                if ("1".Equals(type))
                {
                    addType = "3";
                }

                // A passive hide of an auto-scan popup is not tracked.
                if ("2".Equals(type))
                {
                    return;
                }

                if ("3".Equals(type))
                {
                    addType = "1";
                }
                else if ("4".Equals(type))
                {
                    addType = "4";
                }
                else if ("5".Equals(type))
                {
                    addType = "2";
                }

                var thrData2 = new Dictionary<string, string>() { { "clickType", addType }};

                EvvirioHelper.TrackEvent("LZ_myGames", "LZ_addXGameSuccPopupClick", "clickType", thrData2);
            }
            else
            {
                // The policy name stays empty when data is null.
                string strategyTitle = "";
                if (data != null)
                {
                    strategyTitle = data.StrategyTitle;
                }
                //pu下线上报点subtitle的数值改为策略的title
                LogHelper.Log("[Style3Balloon] 大数据上报 ReportData type = " + type);
                // featurePushPolicytype is "1" for scene pushes and "2" otherwise; softID is
                // always sent empty.
                var thrData2 = new Dictionary<string, string>() { { "id", data.Id.ToString() ?? "" }, { "featurePushPopupClickType", type }, { "featurePushPolicyname", strategyTitle }, { "featurePushPolicytype", data.isScenePush ? "1" : "2" }, { "softID", "" } };
                EvvirioHelper.TrackEvent("LZ_appBasicAbility", "LZ_featurePushPopupClick", "click", thrData2);
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // CloseBalloon has already set isClickBtnClose, so the hide it causes does not also
            // report "2".
            CloseBalloon();
            ReportData("1");
        }
        private void CloseBalloon()
        {
            // This must be set before the balloon closes, so the visibility handler sees a user
            // close.
            isClickBtnClose = true;
            var taskbarIcon = H.NotifyIcon.TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon?.CloseBalloon();
            Utils.CleanTrayMemory();
        }
        private string mlocation = "";

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            LogHelper.Log("[Style3Balloon] [Btn_Click]  mlocation = " + mlocation);
            // Without a location the balloon just closes, with no launch and no tracking.
            if (!"".Equals(mlocation))
            {
                OpenLegionZone(mlocation);
                ReportData("3");
            }
        }

        private void btnNotify_Click(object sender, RoutedEventArgs e)
        {
            // Code 5 is sent as clickType 2 for auto-scan popups.
            ReportData("5");
            CloseBalloon();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseBalloon();
            LogHelper.Log("[Style3Balloon] [Grid_MouseLeftButtonDown]  mlocation = " + mlocation);
            if (!"".Equals(mlocation))
            {
                OpenLegionZone(mlocation);
                ReportData("3");
            }
        }
        /// <summary>
        /// Opens the popup target. A non-settings click on a popup whose data is not inner goes to
        /// the system browser, and only for absolute http or https URIs; everything else goes to
        /// LegionZone. The try only catches exceptions raised before the background task starts,
        /// because the task's own work runs outside it.
        /// </summary>
        private void OpenLegionZone(string location, bool isSettingClick = false)
        {
            IntPtr mainHandler;
            try
            {
                //寿命的信息也是推送过来的，但是因为iis里面没有后台，没有数据，所以这个类型是直接传链接，所以这个就不走原来的add game的页面了
                if (!isSettingClick && !data.IsInner)//点击提示区域 无效时打开的页面，如果是外链，就直接用系统打开
                {
                    Uri linkUri;
                    // Any other scheme, or a relative string, is only logged and never executed.
                    if (Uri.TryCreate(location, UriKind.Absolute, out linkUri)
                        && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                    {
                        ProcessStartInfo psiInfo = new ProcessStartInfo(linkUri.AbsoluteUri);
                        // UseShellExecute hands the URL to the default browser.
                        psiInfo.UseShellExecute = true;
                        Process.Start(psiInfo);
                    }
                    else
                    {
                        LogHelper.Log("[Style3Balloon] [OpenLegionZone] unsupported link, location = " + location);
                    }
                }
                else// 打开内部
                {
                    string lzPath = System.IO.Path.Combine(Utils.GetBasePath(), "LegionZone.exe");
                    // Only a LegionZone.exe under this program's base path counts as running.
                    bool isRunLegionZone = PluginDll.Instance.GetProcessIsRunning(lzPath);
                    LogHelper.Log(string.Format("[OpenLegionZone] isRunLegionZone = {0}", isRunLegionZone));
                    if (isRunLegionZone)
                    {
                        // A running process is not enough: the message needs the top window found
                        // by class and title, otherwise the code falls through to a fresh launch.
                        mainHandler = NativesApi.FindWindow("LEGionZone_MicroCoreClass", "LegionZone");
                        if (mainHandler != IntPtr.Zero)//防止主程序没打开，发消息出现bug
                        {
                            // The work on the running window runs off the UI thread and the method
                            // returns at once, so the balloon does not wait on SendMessage.
                            System.Threading.Tasks.Task.Run(() =>
                            {
                                if (isSettingClick)
                                {
                                    // Settings clicks send no URL; the proxy plugin's NotifyJS
                                    // call handles them.
                                    PluginDlls.Instance.CallSpecialMethod("PluginProxyLZSpeeding", "NotifyJS", new IntPtr(), "");
                                    LogHelper.Log("[OpenLegionZone] 直接发送消息，去跳转设置");
                                    return;
                                }
                                // On the non-settings path the page path is joined to location
                                // without a '#', then path-encoded.
                                string NewArg = HttpUtility.UrlPathEncode(Utils.GetBasePath() + "localhtml\\index.html" + location) ?? "";

                                LogHelper.Log("[Style3Balloon]  arguments：" + NewArg);
                                LogHelper.Log(" Style3Balloon OpenLegionZone  窗口在直接发送消息, 刷新URL arguments = " + NewArg);

                                int WM_COPYDATA = 0x004A;
                                int MSG = 1137;
                                // The string is sent as UTF-16 with two zero bytes appended as a
                                // terminator, so cbData is the byte count plus 2. For example, a
                                // 10-character path gives 20 bytes and a cbData of 22.
                                byte[] sarr = System.Text.Encoding.Unicode.GetBytes(NewArg.Trim());
                                int len = sarr.Length;
                                byte[] infoBytes = new byte[len + 2];
                                Array.Copy(sarr, infoBytes, len);

                                // The buffer is unmanaged so its pointer stays valid during
                                // SendMessage. It is freed only after SendMessage returns, which
                                // happens once the window has handled the message.
                                IntPtr ptrCopyData = Marshal.AllocHGlobal(sarr.Length + 2);
                                Marshal.Copy(infoBytes, 0, ptrCopyData, sarr.Length + 2);

                                CopyDataStruct data;
                                // dwData carries the message id 1137 for the receiver; lpData and
                                // cbData describe the buffer.
                                data.dwData = (IntPtr)MSG;
                                data.lpData = ptrCopyData;
                                data.cbData = sarr.Length + 2;

                                NativesApi.SendMessage(mainHandler, WM_COPYDATA, IntPtr.Zero, ref data);

                                //释放内存
                                Marshal.FreeHGlobal(ptrCopyData);
                            });
                            LogHelper.Log("[OpenLegionZone] 直接发送消息，不再走下面逻辑");
                            return;
                        }
                    }

                    LogHelper.Log("[App]  OpenLegionZone  窗口不在，直接调用");
                    // This launch is reached when LegionZone is not running or its window was not
                    // found.
                    if (mShowType == PopupStyleType.AutoScanGame)
                    {
                        LogHelper.Log("[App]  自动扫描弹窗");
                        //启动参数，2022/1/20新增
                        string newLocation = Utils.GetBasePath() + (isSettingClick ? "localhtml\\index.html#" : "localhtml\\index.html") + location;
                        // The --from value is the enum name, and non-settings launches append a
                        // NUL character to it.
                        string from = isSettingClick ? string.Format("{0}", LegionZoneFromType.autoScanPopup_setting) : LegionZoneFromType.addgamePopup + "\0";
                        string arguments = " --url=" + HttpUtility.UrlPathEncode(newLocation) + " --from=" + from;
                        LogHelper.Log("[Style3Balloon]  arguments：" + arguments);
                        Utils.OpenLegionZoneByBallons(arguments, true);
                    }
                    else
                    {
                        LogHelper.Log("[App]  推送弹窗");
                        // Push popups report ScenePushPopup or ftPushPopup as the source,
                        // depending on data.isScenePush.
                        LegionZoneFromType fromType = data.isScenePush ? LegionZoneFromType.ScenePushPopup : LegionZoneFromType.ftPushPopup;
                        string newLocation = Utils.GetBasePath() + (isSettingClick ? "localhtml\\index.html#" : "localhtml\\index.html") + location;
                        string from = isSettingClick ? string.Format("{0}", LegionZoneFromType.ftPushPopup_setting) : fromType + "\0";
                        string arguments = " --url=" + HttpUtility.UrlPathEncode(newLocation) + " --from=" + from;
                        LogHelper.Log("[Style3Balloon]  arguments：" + arguments);
                        Utils.OpenLegionZoneByBallons(arguments, true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("[Style3Balloon] [OpenLZMain] 启动 LZMain 主程序异常：ex = " + ex.Message);
            }
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            ReportData("4");
            // Settings clicks always take the internal branch, because isSettingClick skips the
            // external-link check.
            OpenLegionZone("/Index?isSetUp=1", true);
        }
    }
}

/*
 * Shows an image tray balloon bound to a PopupData and turns its close, settings and content
 * clicks into navigation and tracking events. Each user action first calls CloseBalloon, which
 * sets isClickBtnClose, so the visibility handler reports type 2 only when the balloon hides
 * without one. A content click opens mlocation in one of two ways. Data that is not inner goes to
 * the shell, and only for absolute http(s) links. Inner data is either sent to a running
 * LegionZone window through WM_COPYDATA or passed as command-line arguments to
 * Utils.OpenLegionZoneByBallons. The settings button skips the browser branch and takes only the
 * LegionZone routes.
 */
using H.NotifyIcon;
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
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// 综合2，带图片的
    /// </summary>
    public partial class StyleComImgBalloon : UserControlEx
    {
        /// <summary>
        /// Target passed to OpenLegionZone on a content click; while it is empty, clicks only close
        /// the balloon.
        /// </summary>
        private string mlocation = "";
        /// <summary>
        /// Set by CloseBalloon before the balloon is hidden, so the visibility handler can tell a
        /// user close from any other hide.
        /// </summary>
        private bool isClickBtnClose = false;
        public StyleComImgBalloon(PopupData data, string location)
        {
            InitializeComponent();
            mlocation = location;
            InitializeComponent();
            this.data = data;
            this.Loaded += StyleComImgBalloon_Loaded;

            this.IsVisibleChanged += StyleComImgBalloon_IsVisibleChanged;
        }
        private void StyleComImgBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = data;
        }
        private void StyleComImgBalloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
              
                var isShow = (bool)e.NewValue;
                // The shared global flag follows this balloon's visibility, both when it appears
                // and when it hides.
                GlobalCurrentStatus.IsTipsDisplaying = isShow;
                LogHelper.Log($"[{nameof(StyleComImgBalloon)}] [IsVisibleChanged]  isShow = {isShow}");
                //上报大数据
                if (!isShow && !isClickBtnClose)
                {
                    // Reached only when the balloon hid without CloseBalloon having run, so user
                    // closes are not counted twice.
                    ReportData("2");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[{nameof(StyleComImgBalloon)}] [IsVisibleChanged]  ex = {ex.Message}");
            }
        }
        /// <summary>
        /// Builds the click event from the popup data: the strategy title as policy name, and
        /// policy type "1" for a scene push or "2" otherwise.
        /// </summary>
        private void ReportData(string type)//1 关闭  2 自己关闭   3 跳转  4 设置  
        {
            var title = "";
            if (data != null)
            {
                title = data.StrategyTitle;
            }
            LogHelper.Log($"StyleComImgBalloon] 大数据上报 ReportData type = {type }");
            var dicption = new Dictionary<string, string> { { "id", $"{data.Id}" ?? "" }, { "featurePushPopupClickType", type }, { "featurePushPolicyname", title }, { "featurePushPolicytype", data.isScenePush? "1" : "2" }, { "softID", "" } };
            EvvirioHelper.TrackEvent("LZ_appBasicAbility", "LZ_featurePushPopupClick", "click", dicption);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // CloseBalloon runs first so the flag is already set when visibility changes, and only
            // type 1 is reported.
            CloseBalloon();
            //上报大数据
            ReportData("1");
        }
        private void CloseBalloon()
        {
            isClickBtnClose = true;
            TaskbarIcon.GetParentTaskbarIcon(this)?.CloseBalloon();
        }
        private void OpenLegionZone(string location, bool isSettingClick = false)
        {
            try
            {
                if (!isSettingClick && !data.IsInner)
                {
                    //FYDP-45041 
                    //如果data.IsInner 返回false  即为外部链接跳转   firefox /Chrome 使用默认浏览器
                    if (!Uri.TryCreate(location, UriKind.Absolute, out var webUri)
                        || (!string.Equals(webUri.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)
                            && !string.Equals(webUri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)))
                    {
                        LogHelper.Log($"[{nameof(StyleComImgBalloon)}] [{nameof(OpenLegionZone)}] 非http(s)链接，不打开 location = {location}");
                        return;
                    }
                    // UseShellExecute hands the URL to the system's default handler instead of
                    // treating it as an executable.
                    Process.Start(new ProcessStartInfo(webUri.AbsoluteUri) { UseShellExecute = true, });
                    return;
                }


                //如果LZ在当前则直接发消息
                var path = System.IO.Path.Combine(Utils.GetBasePath(), "LegionZone.exe");
                // The running check uses the full executable path under the base path.
                var isRunLegionZone = PluginDll.Instance.GetProcessIsRunning(path);
                LogHelper.Log($"[{nameof(OpenLegionZone)}] isRunLegionZone = {isRunLegionZone}");
                if (isRunLegionZone)
                {
                    // If no window matches this class and title, control falls through to the
                    // launch path below, even when the process is running.
                    var mainHandler = NativesApi.FindWindow("LEGionZone_MicroCoreClass", "LegionZone");
                    if (mainHandler != IntPtr.Zero)
                    {
                        // SendMessage waits until the receiving window has handled the message, so
                        // the send runs on a worker thread and the method returns at once.
                        Task.Run(() =>
                        {
                            if (isSettingClick)
                            {
                                // A settings click sends no URL; it only makes the plugin call and
                                // stops.
                                PluginDlls.Instance.CallSpecialMethod("PluginProxyLZSpeeding", "NotifyJS", IntPtr.Zero, "");
                                LogHelper.Log($"StyleComImgBalloon [{nameof(OpenLegionZone)}] 直接发送消息，去跳转设置");
                                return;
                            }

                            // Location is appended directly after index.html; for example
                            // "/Index?a=1" gives "...localhtml\index.html/Index?a=1" before path
                            // encoding.
                            var arguments = HttpUtility.UrlPathEncode($"{Utils.GetBasePath()}{@"localhtml\index.html"}{location}") ?? "";
                            LogHelper.Log("[StyleComImgBalloon]  arguments：" + arguments);
                            LogHelper.Log($" StyleComImgBalloon {nameof(OpenLegionZone)}  窗口在直接发送消息, 刷新URL arguments = {arguments}");
                            // The text is sent as UTF-16, and two extra zero bytes act as a null
                            // terminator; "ab" becomes 4 bytes plus 2, so cbData is 6.
                            byte[] sarr = Encoding.Unicode.GetBytes(arguments.Trim());
                            int len = sarr.Length;
                            byte[] sArr1 = new byte[sarr.Length + 2];
                            Array.Copy(sarr, sArr1, sarr.Length);
                            // WM_COPYDATA needs a pointer to unmanaged memory; it is freed only
                            // after the synchronous SendMessage returns.
                            IntPtr i = Marshal.AllocHGlobal(len + 2);
                            Marshal.Copy(sArr1, 0, i, len + 2);
                            CopyDataStruct cds;
                            cds.dwData = (IntPtr)1137;

                            cds.lpData = i;
                            cds.cbData = sArr1.Length;
                            NativesApi.SendMessage(mainHandler, NativesApi.WM_COPYDATA, IntPtr.Zero, ref cds);
                            Marshal.FreeHGlobal(i);

                        });
                        LogHelper.Log($"StyleComImgBalloon [{nameof(OpenLegionZone)}] 直接发送消息，不再走下面逻辑");
                        return;
                    }
                }

                LogHelper.Log($"[App]  {nameof(OpenLegionZone)}  窗口不在，直接调用");
                // The scene-push flag picks the launch source; settings clicks override it on the
                // next lines.
                var fromType = (data.isScenePush) ? LegionZoneFromType.ftPushPopup_scene : LegionZoneFromType.ftPushPopup;
                // Settings targets become a URL fragment, so "/Index?isSetUp=1" yields
                // "index.html#/Index?isSetUp=1".
                string url = Utils.GetBasePath() + (isSettingClick ? @"localhtml\index.html#" : @"localhtml\index.html") + location;
                // Only the non-settings source value gets a trailing null character.
                string from = isSettingClick ? $"{LegionZoneFromType.ftPushPopup_setting}" : fromType.ToString() + '\0';
                var arguments = $" --url={HttpUtility.UrlPathEncode(url)} --from={from}";
                LogHelper.Log("[StyleComImgBalloon]  arguments：" + arguments);
                Utils.OpenLegionZoneByBallons(arguments, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[{nameof(StyleComImgBalloon)}]  启动 {nameof(OpenLegionZone)} 主程序异常：ex = {ex.Message}");
            }
        }
        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            //上报大数据
            ReportData("4");

            // The settings button passes isSettingClick, which skips the browser branch even when
            // the data is not inner.
            OpenLegionZone("/Index?isSetUp=1", true);
        }
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Content and button clicks behave the same: close, then navigate and report type 3
            // only when mlocation is non-empty.
            CloseBalloon();
            LogHelper.Log($"[{nameof(StyleComImgBalloon)}] [Grid_MouseLeftButtonDown]  mlocation = {mlocation}");
            if (!"".Equals(mlocation))
            {
                OpenLegionZone(mlocation);
                ReportData("3");
            }
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseBalloon();
            LogHelper.Log($"[{nameof(StyleComImgBalloon)}] [Grid_MouseLeftButtonDown]  mlocation = {mlocation}");
            if (!"".Equals(mlocation))
            {
                OpenLegionZone(mlocation);
                ReportData("3");
            }
        }
    }
}

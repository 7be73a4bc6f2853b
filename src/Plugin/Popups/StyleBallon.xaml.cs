/*
 * Tray balloon showing popup text that reports feedback-popup analytics through
 * EvvirioHelper.TrackEvent with a click-type code. The code is 1 for the close button, 3 for a
 * click on the body, and 2 when the balloon hides without either. The isClickBtnClose flag, which
 * CloseBalloon sets, is what separates a user close from a plain disappearance. Clicking the body
 * of a feedback popup also opens the feedback list page. It does this either by sending the URL to
 * an already-running window over WM_COPYDATA or by launching the executable with --url and --from
 * arguments.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using H.NotifyIcon;
using GarriTra.Common;
using GarriTra.Model;
using GarriTra.Plugin.Model;
using GarriTra.Util;
using static System.Text.Encoding;

namespace GarriTra.Plugin.Popups;

/// <summary>
///     Interaction logic for Style1Balloon.xaml
/// </summary>
public partial class Style1Balloon
{
    public Style1Balloon(PopupData data)
    {
        InitializeComponent();
        this.data = data;
        this.data = data;
        if (data != null)
        {
            if (data.Content != null)
            {
                // Short content shrinks the balloon: a text length of 30 halves to 15, which is
                // below 19, so Height becomes 86; longer text keeps the XAML height.
                var num1 = Utils.GetTextLength(data.Content);
                var num2 = num1 / 2;
                if (num2 < 19) this.Height = 86;
            }
        }
        Loaded += Style1Balloon_Loaded;
        IsVisibleChanged += Style1Balloon_IsVisibleChanged;
    }
    /// <summary>
    /// Only CloseBalloon sets this flag; once it is true, a hide is no longer reported as a
    /// disappearance.
    /// </summary>
    private bool isClickBtnClose = false;
    private void Style1Balloon_Loaded(object sender, RoutedEventArgs e)
    {
        DataContext = data;
    }

    private void Style1Balloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            var isShow = (bool)e.NewValue;
            GlobalCurrentStatus.IsTipsDisplaying = isShow;
            LogHelper.Log($"[Style1Balloon] [Style1Balloon_IsVisibleChanged]  isShow = {isShow}");
            // Only a hide the user did not cause is reported, and only for the feedback style;
            // other styles just log the change.
            if (!isShow&&!isClickBtnClose)
            {
                if (data.StyleId != PopupStyleType.FeedBack)
                {
                    return;
                }
                else
                {
                    LogHelper.Log($"[Style1Balloon] 消失大数据上报");
                    var BasicsDic = new Dictionary<string, string>
                    {
                        { "feedbackPopupClickType", "2" },
                    };
                    EvvirioHelper.TrackEvent("LZ_feedback", "LZ_fbPopupClick", "click", BasicsDic);
                }

            }
        }
        catch (Exception ex)
        {
            LogHelper.Log("[StyleGameEndBalloon] [Style1Balloon_IsVisibleChanged]  ex = " + ex.Message);
        }
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {

        // Closing first sets isClickBtnClose, so a hide from here on is reported only as type 1,
        // not also as type 2.
        CloseBalloon();
        if(data != null && data.StyleId == PopupStyleType.FeedBack)
        {
            LogHelper.Log($"[Style1Balloon] 反馈弹窗关闭大数据上报");
            var BasicsDic = new Dictionary<string, string>
                {
                    { "feedbackPopupClickType", "1" },
                };
            EvvirioHelper.TrackEvent("LZ_feedback", "LZ_fbPopupClick", "click", BasicsDic);
        }
       

    }

    private void CloseBalloon()
    {
        // Set before the icon closes the balloon so IsVisibleChanged, which checks this flag,
        // already sees it when the balloon turns hidden.
        isClickBtnClose = true;
        var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
        // With no parent taskbar icon nothing is closed, though the tray memory cleanup still
        // runs.
        taskbarIcon?.CloseBalloon();
        Utils.CleanTrayMemory();
    }


    private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        CloseBalloon();
        if (data != null && data.StyleId == PopupStyleType.FeedBack)
        {
            LogHelper.Log($"[Style1Balloon] 反馈弹窗关闭大数据上报");
            var BasicsDic = new Dictionary<string, string>
                {
                    { "feedbackPopupClickType", "3" },
                };
            EvvirioHelper.TrackEvent("LZ_feedback", "LZ_fbPopupClick", "click", BasicsDic);
            // Only feedback popups open the feedback list; other styles just close.
            OpenLegionZone();
            
        }
    }

    /// <summary>
    /// 打开反馈列表页面
    /// </summary>
    private void OpenLegionZone()
    {
        try
        {
            var basePath = Utils.GetBasePath();
            var legionZoneFilePath = Path.Combine(basePath, "LegionZone.exe");
            // Checks whether the executable in the base folder is running before searching for its
            // window.
            bool isRunLegionZone = PluginDll.Instance.GetProcessIsRunning(legionZoneFilePath);
            LogHelper.Log($"[OpenLegionZone] isRunLegionZone = {isRunLegionZone}");
            if (isRunLegionZone)
            {
                //窗口存在直接调用消息发送通知刷新网页
                IntPtr mainHandler = NativesApi.FindWindow("LEGionZone_MicroCoreClass", "LegionZone");
                // A running process whose window cannot be found falls through to the launch path
                // below.
                if (mainHandler != IntPtr.Zero)
                {
                    // The blocking SendMessage runs on a worker thread so the UI thread is not
                    // held up; this method returns without waiting for it.
                    Task.Run(() =>
                    {
                        var parameters = HttpUtility.UrlPathEncode(Utils.GetBasePath() + "localhtml\\index.html#/Index/feedback/list") ?? "";
                        LogHelper.Log("[Style1Balloon]  arguments：" + parameters);
                        LogHelper.Log($" Style1Balloon OpenLegionZone  窗口在直接发送消息, 刷新URL arguments = {parameters}");
                        // These are the UTF-16 bytes of the encoded URL, and cbData is their exact
                        // count, so 10 characters give 20 bytes.
                        var s1 = Unicode.GetBytes(parameters.Trim());
                        IntPtr strsendinit = Marshal.AllocHGlobal(s1.Length);
                        Marshal.Copy(s1, 0, strsendinit, s1.Length);
                        CopyDataStruct copyData;
                        copyData.dwData = (IntPtr)1137;
                        copyData.lpData = strsendinit;
                        copyData.cbData = s1.Length;
                        NativesApi.SendMessage(mainHandler, LzWindowMessage.WM_COPYDATA, IntPtr.Zero, ref copyData);
                        // The memory is freed only after SendMessage returns, because WM_COPYDATA
                        // data must stay valid only while the receiver handles the message.
                        Marshal.FreeHGlobal(strsendinit);
                    });
                    LogHelper.Log($"Style1Balloon [OpenLegionZone] 直接发送消息，不再走下面逻辑");
                    return;
                }
            }

            LogHelper.Log("[App]  Style1Balloon OpenLegionZone  窗口不在，直接调用");
            var url = Utils.GetBasePath() + $"localhtml/index.html#/Index/feedback/list";
            // The launch arguments carry the encoded URL and the enum name, giving "
            // --url=<encoded base>localhtml/index.html#/Index/feedback/list --from=fBackPopup".
            var parameters1 = $" --url=" + HttpUtility.UrlPathEncode(url) + " --from=" + $"{LegionZoneFromType.fBackPopup}";
            Utils.OpenLegionZoneByBallons(parameters1, true);
        }
        catch (Exception ex)
        {
            LogHelper.Log("[Style1Balloon] [OpenLegionZone] 启动 OpenLegionZone 主程序异常：ex = " + ex.Message);
        }
    }
}

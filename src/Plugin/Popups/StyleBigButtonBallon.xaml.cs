/*
 * Tray balloon for pushed feature messages that can open a given page and reports each outcome
 * through ReportData. The constructor stores the target location and the push type. ReportData
 * maps the push type to a policy-type code, and OpenLegionZone maps it to a launch source. A body
 * or main-button click opens the location and reports 3, the close button reports 1, and the
 * settings button reports 4 and opens the settings page. The notify button reports 5 for auto-scan
 * popups, and a hide not caused by CloseBalloon reports 2. OpenLegionZone either sends the URL to
 * the running window over WM_COPYDATA or launches the executable with arguments.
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
///     Interaction logic for StyleBigButtonBalloon.xaml
/// </summary>
public partial class StyleBigButtonBalloon
{
    /// <summary>
    /// This is the page fragment appended after localhtml\index.html; when it is empty, body and
    /// main-button clicks only close the balloon.
    /// </summary>
    private string mlocation = "";
    public StyleBigButtonBalloon(PopupData data, string location, int type)
    {
        mlocation = location;
        mType = type;
        InitializeComponent();
        this.data = data;
        if (data != null)
        {
            if (data.Content != null)
            {
                var num1 = Utils.GetTextLength(data.Content);
                var num2 = num1 / 2;
                // The balloon grows by 24 for long content or a long title. A content length of 40
                // halves to 20, which is above 19, so 24 is added. A title whose half-length is
                // above 15 adds another 24, so both together add 48.
                if (num2 > 19) this.Height = this.Height + 24;
            }

            if (data.Title != null)
            {
                var num1 = Utils.GetTextLength(data.Title);
                var num2 = num1 / 2;
                if (num2 > 15) this.Height = this.Height + 24;
            }
        }

        // Kept separately so btnNotify_Click can test for the auto-scan style.
        mShowType = data.StyleId;
        Loaded += StyleBigButtonBalloon_Loaded;
        IsVisibleChanged += StyleBigButtonBalloon_IsVisibleChanged;
   

    }

    private bool isClickBtnClose = false;

    /// <summary>
    /// 弹窗类型
    /// </summary>
    private PopupStyleType mShowType;
    /// <summary>
    /// 推送类型
    /// </summary>
    private int mType;

    private void StyleBigButtonBalloon_Loaded(object sender, RoutedEventArgs e)
    {
        DataContext = data;
    }

    private void StyleBigButtonBalloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            var isShow = (bool)e.NewValue;
            GlobalCurrentStatus.IsTipsDisplaying = isShow;
            LogHelper.Log($"[StyleBigButtonBalloon] [StyleBigButtonBalloon_IsVisibleChanged]  isShow = {isShow}");

            // Hides that follow CloseBalloon are left to the click handlers, and any other hide
            // reports type 2.
            if (!isShow && !isClickBtnClose)
            {
                ReportData("2");

            }
        }
        catch (Exception ex)
        {
            LogHelper.Log("[StyleBigButtonBalloon] [StyleBigButtonBalloon_IsVisibleChanged]  ex = " + ex.Message);
        }
    }

    /// <summary>
    /// 大数据上报 弹窗
    /// </summary>
    /// <param name="type"></param>
    private void ReportData(string type)
    {
        // The policy name stays empty when there is no data.
        var strategyTitle = "";
        if (data != null)
        {
            strategyTitle = data.StrategyTitle;
        }
        /*
         featurePushPopupClickType =  1 点击关闭按钮
                                                               2 弹窗消失
                                                               3 选择打开点击
                                                               4 动作栏打开
                                                               5 游戏扫描完成打开报表
        */
        LogHelper.Log("[StyleBigButtonBalloon] 大数据上报 ReportData type = " + type);
        //自定义弹窗名称类型
        var featurePushPolicytype = "99";
        // Push types map to policy-type codes: 1 gives 4, 2 gives 5, 3 gives 3, 4 and 5 give 6,
        // and 6 gives 7; any other value keeps 99.
        if (mType == 1)
        {
            featurePushPolicytype = "4";
        }
        else if (mType == 2)
        {
            featurePushPolicytype = "5";
        }
        else if (mType == 3)
        {
            featurePushPolicytype = "3";
        }
        else if (mType == 4 || mType == 5)
        {
            featurePushPolicytype = "6";
        }else if (mType == 6)
        {
            featurePushPolicytype = "7";
        }
        // All values are strings, and softID falls back to empty when SoftId is null.
        var BasicsDic = new Dictionary<string, string>
            {
                { "id", data.Id.ToString() ?? "" },
                { "featurePushPopupClickType", type },
                { "featurePushPolicyname", strategyTitle},
                { "featurePushPolicytype", featurePushPolicytype},
                { "softID", data.SoftId ?? "" }
            };
        EvvirioHelper.TrackEvent("LZ_appBasicAbility", "LZ_featurePushPopupClick", "click", BasicsDic);
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {

        // Closing first marks the coming hide as user-caused, so only type 1 is reported for it.
        CloseBalloon();
        /*
         featurePushPopupClickType =  1 点击关闭按钮
                                                               2 弹窗消失
                                                               3 选择打开点击
                                                               4 动作栏打开
                                                               5 游戏扫描完成打开报表
        */
        ReportData("1");
    }

    private void CloseBalloon()
    {
        isClickBtnClose = true;
        var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
        taskbarIcon?.CloseBalloon();
        Utils.CleanTrayMemory();
    }

    private void Btn_Click(object sender, RoutedEventArgs e)
    {
        CloseBalloon();
        LogHelper.Log("[StyleBigButtonBalloon] [Btn_Click]  mlocation = " + mlocation);
        // An empty location skips both opening the page and the type 3 report.
        if (!"".Equals(mlocation))
        {
            OpenLegionZone(mlocation);
            /*
                 featurePushPopupClickType =  1 点击关闭按钮
                                                               2 弹窗消失
                                                               3 选择打开点击
                                                               4 动作栏打开
                                                               5 游戏扫描完成打开报表
            */
            ReportData("3");
        }
        
      

    }

    private void btnNotify_Click(object sender, RoutedEventArgs e)
    {
        // Only the auto-scan style reports type 5; other styles close without a report.
        if(mShowType == PopupStyleType.AutoScanGame)
        {
            ReportData("5");
        }
        CloseBalloon();
    }


    private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        CloseBalloon();
        // This follows the same path as Btn_Click: close, then open the page and report 3 only
        // when a location is set.
        LogHelper.Log("[Style3Balloon] [Grid_MouseLeftButtonDown]  mlocation = " + mlocation);
        if (!"".Equals(mlocation))
        {
            OpenLegionZone(mlocation);
            /*
                 featurePushPopupClickType =  1 点击关闭按钮
                                                               2 弹窗消失
                                                               3 选择打开点击
                                                               4 动作栏打开
                                                               5 游戏扫描完成打开报表
            */
            ReportData("3");
        }
    }

    /// <summary>
    /// 打开主界面指定页面
    /// </summary>
    private void OpenLegionZone(string location, bool isSettingClick = false)
    {
        try
        {
            var basePath = Utils.GetBasePath();
            var legionZoneFilePath = Path.Combine(basePath, "LegionZone.exe");
            // Checks whether the executable in the base folder is running before searching for its
            // window; a running process without a found window falls through to the launch path.
            bool isRunLegionZone = PluginDll.Instance.GetProcessIsRunning(legionZoneFilePath);
            LogHelper.Log($"[OpenLegionZone] isRunLegionZone = {isRunLegionZone}");
            if (isRunLegionZone)
            {

                IntPtr mainHandler =
                   NativesApi.FindWindow("LEGionZone_MicroCoreClass", "LegionZone");
                //判断主窗口是否真的存在
                if (mainHandler != IntPtr.Zero)
                {
                    // The blocking work runs on a worker thread, and this method returns without
                    // waiting for it.
                    Task.Run(() =>
                    {
                        // A settings request goes to a plugin method instead of WM_COPYDATA, and
                        // location is ignored on that path.
                        if (isSettingClick)
                        {
                            PluginDlls.Instance.CallSpecialMethod("PluginProxyLZSpeeding", "NotifyJS", IntPtr.Zero, "");
                            LogHelper.Log($"[OpenLegionZone] 直接发送消息，去跳转设置");
                            return;
                        }
                        // The location is appended directly, so "#/x" gives the encoded
                        // "<base>localhtml\index.html#/x".
                        var parameters = HttpUtility.UrlPathEncode(Utils.GetBasePath() + "localhtml\\index.html" + location) ?? "";
                        LogHelper.Log("[StyleBigButtonBalloon]  arguments：" + parameters);
                        LogHelper.Log(
                            $" StyleBigButtonBalloon OpenLegionZone  窗口在直接发送消息, 刷新URL arguments = {parameters}");
                        var s1 = Unicode.GetBytes(parameters.Trim());
                        //增加两个字节 c++的结尾符 源代码注释(s.Length + 2)
                        var b1 = new byte[s1.Length + 2];
                        // A new byte array is zero-filled, so after the copy its last two bytes
                        // form a UTF-16 null terminator; 10 characters give 20 text bytes and a
                        // cbData of 22.
                        Array.Copy(s1, b1, s1.Length);
                        var strsendinit = Marshal.AllocHGlobal(s1.Length + 2);
                        Marshal.Copy(b1, 0, strsendinit, s1.Length + 2);
                        CopyDataStruct copyData;
                        copyData.dwData = (IntPtr)1137;
                        copyData.lpData = strsendinit;
                        copyData.cbData = s1.Length + 2;
                        NativesApi.SendMessage(mainHandler, LzWindowMessage.WM_COPYDATA, IntPtr.Zero, ref copyData);
                        // The memory is freed only after SendMessage returns, because WM_COPYDATA
                        // data must stay valid only while the receiver handles the message.
                        Marshal.FreeHGlobal(strsendinit);
                    });
                    LogHelper.Log("[OpenLegionZone] 直接发送消息，不再走下面逻辑");
                    return;
                }
            }

            LogHelper.Log("[App]  OpenLegionZone  窗口不在，直接调用");
            LogHelper.Log("[App]  推送弹窗");
            // The launch source follows the push type, grouped the same way as in ReportData; any
            // other type stays unknow.
            LegionZoneFromType fromType = LegionZoneFromType.unknow;
            if(mType == 1)
            {
                fromType = LegionZoneFromType.gameReserva;
            }else if(mType == 2)
            {
                fromType = LegionZoneFromType.gameClosedBeta;
            }else if(mType == 3)
            {
                fromType = LegionZoneFromType.inviteEvalua;
            }else if(mType == 4 || mType == 5)
            {
                fromType = LegionZoneFromType.InteractMessages;
            }else if(mType == 6)
            {
                fromType = LegionZoneFromType.WishList;
            }
            // Settings clicks add "#" before the location, giving
            // localhtml\index.html#/Index?isSetUp=1; other clicks append the location as given.
            var url = Utils.GetBasePath() + (isSettingClick ? "localhtml\\index.html#": "localhtml\\index.html") + location;
            // Settings launches report ftPushPopup_setting; others use the push-type source name
            // followed by a null character.
            var fromUrl = isSettingClick? $"{LegionZoneFromType.ftPushPopup_setting}": fromType.ToString() + "\0";
            var parameters = " --url=" + HttpUtility.UrlPathEncode(url) + " --from=" + fromUrl ;
            LogHelper.Log("[StyleBigButtonBalloon]  arguments：" + parameters);
            Utils.OpenLegionZoneByBallons(parameters, true);
        }
        catch (Exception ex)
        {
            LogHelper.Log("[Style3Balloon] [OpenLZMain] 启动 LZMain 主程序异常：ex = " + ex.Message);
        }
    }

    private void btnSettings_Click(object sender, RoutedEventArgs e)
    {
        CloseBalloon();
        /*
         featurePushPopupClickType =  1 点击关闭按钮
                                                               2 弹窗消失
                                                               3 选择打开点击
                                                               4 动作栏打开
                                                               5 游戏扫描完成打开报表
        */
        ReportData("4");
        // Passing true selects the settings branch in both the running-window path and the launch
        // path.
        OpenLegionZone("/Index?isSetUp=1", true);

    }
}

/*
 * Shows a tray balloon for a connected external device, bound to an ExternalDeviceInfo whose PID
 * and VID feed both the analytics events and the helper's command line. Loading the control
 * records a page-view event. The open button launches the main app, starts the signature-checked
 * legion_hid.exe, closes the balloon and records a click event. The close button only closes the
 * balloon. Closing goes through the TaskbarIcon that hosts this control and then cleans tray
 * memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using H.NotifyIcon;
using GarriTra.Model;
using GarriTra.Util;

namespace GarriTra.Balloons
{
    /// <summary>
    /// 外设弹框
    /// </summary>
    public partial class ExternalDeviceBalloon : UserControl
    {
        /// <summary>
        /// Registered with an empty-string default, so BalloonText reads as empty rather than null
        /// until it is set.
        /// </summary>
        public static readonly DependencyProperty BalloonTextProperty = DependencyProperty.Register(
            nameof(BalloonText), typeof(string), typeof(ExternalDeviceBalloon),
            new FrameworkPropertyMetadata(string.Empty));

        private ExternalDeviceInfo externalDeviceInfo;
        /// <summary>
        /// The info object becomes the DataContext, so XAML bindings read device fields directly.
        /// It may be null: the tracking code reads it with ?. and OpenLegionHid returns early.
        /// </summary>
        public ExternalDeviceBalloon(ExternalDeviceInfo externalDeviceInfo)
        {
            this.InitializeComponent();
            // 埋点
            Loaded += ExternalDeviceBalloon_Loaded;
            this.externalDeviceInfo = externalDeviceInfo;
            this.DataContext = this.externalDeviceInfo;

        }

        /// <summary>
        /// Runs on every Loaded event, so loading the control again sends another page-view. A null
        /// info gives null pid and vid values in the dictionary.
        /// </summary>
        private void ExternalDeviceBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            // "LZ_performanceControl","LZ_accessoriesPopShow", "pv",pid 对应PID ，vid对应VID
            var extParams = new Dictionary<string, string>
            {
                {"pid",externalDeviceInfo?.PID},
                {"vid",externalDeviceInfo?.VID}
            };
            EvvirioHelper.TrackEvent("LZ_performanceControl", "LZ_accessoriesPopShow", "pv", extParams);
        }

        public string BalloonText
        {
            get => (string)GetValue(BalloonTextProperty);
            set => SetValue(BalloonTextProperty, value);
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true; // make sure the click event doesn't bubble up
            CloseBalloon();
        }

        private void OpenLegionZone()
        {
            try
            {
                // Failures are logged and swallowed, so the click handler still goes on to the
                // helper launch and the close.
                Utils.OpenLegionZoneByBallons(" --from=" + LegionZoneFromType.tray, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[ExternalDeviceBalloon] [OpenLZMain] 启动 LZMain 主程序异常：ex = {ex.Message}");
            }
        }

        private void OpenLegionHid()
        {
            if (externalDeviceInfo == null)
                return;
            try
            {
                string lac_exe_path = Path.Combine(RegistryHelper.Instance.GetLACPath(), "legion_hid.exe");
                // The signature must pass before the existence check or any launch. On failure
                // nothing is started.
                if (!VerifySignature.Verify(lac_exe_path))
                {
                    LogHelper.Log("[ExternalDeviceBalloon] [OpenLegionHid] 验证签名失败，终止调用：lac_exe_path = " + lac_exe_path);
                    return;
                }
                if (!string.IsNullOrEmpty(lac_exe_path) && File.Exists(lac_exe_path))
                {
                    // For example, a PID of "1A2B" and a VID of "ABCD" give " pid=1A2B vid=ABCD".
                    string commandLine = " pid=" + externalDeviceInfo.PID + " vid=" + externalDeviceInfo.VID;
                    if (SubProcessCreator.CreateProcess(lac_exe_path, commandLine))
                    {
                        LogHelper.Log("[ExternalDeviceBalloon] [OpenLegionHid] 已调用 legion_hid 程序：" + lac_exe_path);
                    }
                    else
                    {
                        LogHelper.Log("[ExternalDeviceBalloon] [OpenLegionHid] 调用 legion_hid 程序失败：" + lac_exe_path);
                    }
                }
                else
                {
                    LogHelper.Log("[ExternalDeviceBalloon] [OpenLegionHid] 未找到 legion_hid 程序：" + lac_exe_path);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[ExternalDeviceBalloon] [OpenLegionHid] 启动 legion_hid 程序异常：ex = {ex.Message}");
            }
        }

        private void CloseBalloon()
        {
            // Finds the icon hosting this balloon. If there is none, the close is skipped but tray
            // memory is still cleaned.
            TaskbarIcon taskBarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskBarIcon?.CloseBalloon();
            Utils.CleanTrayMemory();
        }

        private void btnOpenLegionHid_Click(object sender, RoutedEventArgs e)
        {
            LogHelper.Log("[ExternalDeviceBalloon] [btnOpenLegionHid_Click] 用户点击了弹框，准备调用 legion_hid 程序。");
            //打开电竞小助手
            OpenLegionZone();
            // Runs after the main app launch and before the close. Each launch method catches its
            // own exceptions, so a failure in one does not stop the later steps or the click
            // tracking.
            OpenLegionHid();
            CloseBalloon();
            
            // "LZ_performanceControl","LZ_accessoriesPopClick", "click",pid 对应PID ，vid对应VID
            var extParams = new Dictionary<string, string>
            {
                {"pid",externalDeviceInfo?.PID},
                {"vid",externalDeviceInfo?.VID}
            };
            EvvirioHelper.TrackEvent("LZ_performanceControl", "LZ_accessoriesPopClick", "click", extParams);
        }
    }
}

/*
 * Tray balloon that offers to install LAC for a detected external device and drives the install
 * through the Status of its bound data source. A click in the Notify state switches to Installing,
 * starts a one-second dot animation and runs the silent setup on a worker thread. On success the
 * status becomes Complete, the shortcuts the setup created are removed and the device is recorded.
 * On failure the balloon closes. A later click in Complete or Installed launches the main app and
 * the device helper, then closes. Each close goes through CloseBalloon, which first saves the
 * never-notify choice if the user ticked it.
 */
using GarriTra.Model;
using GarriTra.Util;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GarriTra.Balloons
{
    /// <summary>
    /// LACInstallBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class LACInstallBalloon : UserControl
    {
        /// <summary>
        /// Shared state: the XAML binds to it, the click handler reads Status to pick an action,
        /// and the worker thread's completion updates it.
        /// </summary>
        LACInstallBalloonDataSource dataSource;

        /// <summary>
        /// Created in Loaded but not started there; it is started only by an install click.
        /// </summary>
        DispatcherTimer installingProgressTimer;

        /// <summary>
        /// Number of " ." suffixes for the next tick, cycling through 1, 2, 3, 0.
        /// </summary>
        int pointCount = 1;

        public LACInstallBalloon(ExternalDeviceInfo externalDeviceInfo, ExternalDeviceInfoList listExternalDevice, LACInstallStatus status)
        {
            InitializeComponent();

            // Timer creation is deferred to Loaded, so the timer exists once the control has
            // loaded.
            Loaded += LACInstallBalloon_Loaded;

            dataSource = new LACInstallBalloonDataSource();
            dataSource.Status = status;
            dataSource.ExternalDeviceInfo = externalDeviceInfo;
            dataSource.ListExternalDevice = listExternalDevice;
            DataContext = dataSource;
        }

        private void LACInstallBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            installingProgressTimer = new DispatcherTimer();
            installingProgressTimer.Interval = TimeSpan.FromSeconds(1.0);
            installingProgressTimer.Tick += InstallingProgressTimer_Tick;
        }

        private void InstallingProgressTimer_Tick(object sender, EventArgs e)
        {
            // The tick stops its own timer once the status leaves Installing, for instance when a
            // successful install sets Complete.
            if (dataSource.Status != LACInstallStatus.Installing)
            {
                installingProgressTimer.Stop();
                return;
            }

            var t = new StringBuilder();
            t.Append("正在安装 Legion Accessory Central 请稍候");
            for (int i = 0; i < pointCount; i++)
            {
                t.Append(" .");
            }

            // Example: starting at 1, the ticks show 1, 2 and 3 dots. The count then resets to 0,
            // so the fourth tick shows the bare text, and the cycle repeats.
            if (pointCount >= 3)
            {
                pointCount = 0;
            }
            else
            {
                pointCount++;
            }

            dataSource.InstallingProgressText = t.ToString();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            CloseBalloon();
        }

        private void CloseBalloon()
        {
            SetNeverNotify();

            // Marshalled to the UI thread because it is called both from button handlers and from
            // the install worker thread. After closing it also runs the tray memory cleanup.
            Dispatcher.Invoke(() => { H.NotifyIcon.TaskbarIcon.GetParentTaskbarIcon(this)?.CloseBalloon(); Utils.CleanTrayMemory(); });
        }

        private void btnInstallLAC_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled keeps it from bubbling on to parent elements.
            e.Handled = true;

            // The never-notify choice is saved on every install click, before the status is
            // examined.
            SetNeverNotify();

            switch (dataSource.Status)
            {
                case LACInstallStatus.Notify:
                    {
                        // Status changes before the thread starts, so a second click during the
                        // install lands in the empty Installing case instead of launching another
                        // setup.
                        dataSource.Status = LACInstallStatus.Installing;
                        installingProgressTimer.Start();
                        // The installer runs on a separate thread so the wait for it does not
                        // block the UI thread or the progress timer.
                        var thread = new Thread(InstallLAC);
                        thread.Start();
                    }
                    break;

                case LACInstallStatus.Complete:
                    {
                        // Complete means the setup has just finished; this click promotes it to
                        // Installed and then runs the same launch steps as the Installed case.
                        dataSource.Status = LACInstallStatus.Installed;
                        installingProgressTimer.Stop();
                        LogHelper.Log("[LACInstallBalloon] [btnInstallLAC_Click] 用户点击了弹框，准备调用 legion_hid 程序。");
                        OpenLegionZone();
                        OpenLegionHid();
                        CloseBalloon();
                    }
                    break;

                case LACInstallStatus.Installed:
                    {
                        LogHelper.Log("[LACInstallBalloon] [btnInstallLAC_Click] 用户点击了弹框，准备调用 legion_hid 程序。");
                        OpenLegionZone();
                        OpenLegionHid();
                        CloseBalloon();
                    }
                    break;

                // Clicks during an install are ignored.
                case LACInstallStatus.Installing:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// 执行 LAC 安装程序。
        /// </summary>
        private void InstallLAC()
        {
            try
            {
                bool installResult = false;
                // The setup path is built from the registry install directory and version. The
                // signature is checked before the existence test, so a missing file fails at
                // verification or in the catch, and both count as a failed install.
                string lacSetupPath = Path.Combine(RegistryHelper.Instance.InstallDir, RegistryHelper.Instance.GetVersion(), "LAC_Setup.exe");

                // A failed signature check is reported as a failed install, which closes the
                // balloon.
                if (VerifySignature.Verify(lacSetupPath) == false)
                {
                    LogHelper.Log($"[LACInstallBalloon] [InstallLAC] 验证签名失败，终止调用：lac_setup_file_path = {lacSetupPath}");
                    LACInstallCompleted(false);
                    return;
                }

                if (!string.IsNullOrEmpty(lacSetupPath) && File.Exists(lacSetupPath))
                {
                    LogHelper.Log($"[LACInstallBalloon] [InstallLAC] 开始调用 LAC 安装程序：lac_setup_file_path = {lacSetupPath}");
                    // The /VERYSILENT switch is passed so the setup runs without showing its
                    // wizard.
                    using var process = System.Diagnostics.Process.Start(lacSetupPath, " /VERYSILENT");
                    // The installer is waited for however long it takes, and only exit code 0
                    // counts as success.
                    process.WaitForExit();
                    if (process.ExitCode == 0)
                    {
                        installResult = true;
                    }
                }
                else
                {
                    LogHelper.Log($"[LACInstallBalloon] [InstallLAC] 未找到 LAC 安装程序：lac_setup_file_path = {lacSetupPath}");
                }

                // Reached both after a non-zero exit code and when the file is missing; either
                // case reports false.
                LACInstallCompleted(installResult);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[LACInstallBalloon] [InstallLAC] 启动 LAC 安装程序异常：ex = {ex.Message}");
                LACInstallCompleted(false);
            }
        }

        /// <summary>
        /// LAC 安装完成
        /// </summary>
        /// <param name="isSuccess"></param>
        private void LACInstallCompleted(bool isSuccess)
        {
            if (isSuccess)
            {
                // Only the status change is marshalled, because the UI binds to it. The remaining
                // steps run on the worker thread.
                Dispatcher.Invoke(() => { dataSource.Status = LACInstallStatus.Complete; });

                // Errors while removing shortcuts are logged inside DeleteLACShortcuts and do not
                // stop the registry and device records below.
                DeleteLACShortcuts();

                // 安装完成，写记录到注册表。
                RegistryHelper.Instance.SetLACInstallExternalDeviceFlag();
                LogHelper.Log("\t [LACInstallBalloon] [LACInstallCompleted] 存储已弹出过提示的外设设备数据。");
                // Saving the device list records which devices have already been offered the
                // install.
                dataSource.ListExternalDevice.SaveExternalDeviceData();
            }
            else
            {
                // On failure the status stays Installing and the balloon simply closes.
                CloseBalloon();
            }
        }

        /// <summary>
        /// 删除 LAC 安装后生成的快捷方式。
        /// </summary>
        private void DeleteLACShortcuts()
        {
            // 删除桌面快捷方式
            string desktopPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDesktopDirectory), "Legion Accessory Central.lnk");
            // Each shortcut, both under the all-users folders, is deleted in its own try block, so
            // an error on the desktop link does not stop the Start menu link from being removed.
            try
            {
                if (File.Exists(desktopPath))
                {
                    File.Delete(desktopPath);
                    LogHelper.Log($"[LACInstallBalloon] [DeleteLACShortcuts] 删除桌面快捷方式成功。");
                }
                else
                {
                    LogHelper.Log($"[LACInstallBalloon] [DeleteLACShortcuts] 桌面快捷方式不存在。");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[LACInstallBalloon] [DeleteLACShortcuts] 删除桌面快捷方式异常：ex = {ex.Message}。");
            }

            // 删除开始菜单快捷方式
            string startMenuPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms), "Evritra", "Legion Accessory Central.lnk");
            try
            {
                if (File.Exists(startMenuPath))
                {
                    File.Delete(startMenuPath);
                    LogHelper.Log($"[LACInstallBalloon] [DeleteLACShortcuts] 删除开始菜单快捷方式成功。");
                }
                else
                {
                    LogHelper.Log($"[LACInstallBalloon] [DeleteLACShortcuts] 开始菜单快捷方式不存在。");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[LACInstallBalloon] [DeleteLACShortcuts] 删除开始菜单快捷方式异常：ex = {ex.Message}。");
            }
        }

        private void SetNeverNotify()
        {
            // The registry flag is written only when the option is ticked; an unticked box leaves
            // any earlier flag as it was.
            if (dataSource.IsLACNeverNotify)
            {
                LogHelper.Log("[LACInstallBalloon] [SetNeverNotify] 用户选中了'不再提醒'，开始设置注册项。");
                RegistryHelper.Instance.SetLACNeverNotify();
            }
        }

        private void btnRoot_Click(object sender, RoutedEventArgs e)
        {

        }

        private void OpenLegionZone()
        {
            try
            {
                // The tray value of the from-type is passed as a --from argument. Launch errors
                // are only logged, so OpenLegionHid and the close still run.
                var param = string.Format(" --from={0}", LegionZoneFromType.tray);

                Utils.OpenLegionZoneByBallons(param, true);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[LACInstallBalloon] [OpenLegionZone] 启动 LZMain 主程序异常：ex = {ex.Message}");
            }
        }

        private void OpenLegionHid()
        {
            // Without device info there is no PID or VID to pass, so the helper is not started.
            if (dataSource.ExternalDeviceInfo == null)
            {
                return;
            }

            try
            {
                string lac_path = RegistryHelper.Instance.GetLACPath();
                string lac_exe_path = Path.Combine(lac_path, "legion_hid.exe");

                // As with the setup, a failed signature check skips the launch; here it is only
                // logged.
                if (VerifySignature.Verify(lac_exe_path) == false)
                {
                    LogHelper.Log($"[LACInstallBalloon] [OpenLegionHid] 验证签名失败，终止调用：lac_exe_path = {lac_exe_path}");
                    return;
                }

                if (!string.IsNullOrEmpty(lac_exe_path) && File.Exists(lac_exe_path))
                {
                    // Example: a device with PID 1234 and VID 5678 gives the argument string "
                    // pid=1234 vid=5678".
                    string arguments = string.Format(" pid={0} vid={1}", dataSource.ExternalDeviceInfo.PID, dataSource.ExternalDeviceInfo.VID);

                    //通过CreateProcess启动legion_hid程序
                    if (SubProcessCreator.CreateProcess(lac_exe_path, arguments))
                    {
                        LogHelper.Log($"[LACInstallBalloon] [OpenLegionHid] 已调用 legion_hid 程序：{lac_exe_path}");
                    }
                    else
                    {
                        LogHelper.Log($"[LACInstallBalloon] [OpenLegionHid] 调用 legion_hid 程序失败：{lac_exe_path}");
                    }

                    LogHelper.Log($"[LACInstallBalloon] [OpenLegionHid] 已调用 legion_hid 程序：{lac_exe_path}");
                }
                else
                {
                    LogHelper.Log($"[LACInstallBalloon] [OpenLegionHid] 未找到 legion_hid 程序：{lac_exe_path}");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[LACInstallBalloon] [OpenLegionHid] 启动 legion_hid 程序异常：ex = {ex.Message}");
            }
        }

        private void btnInstallLAC_Click_1(object sender, RoutedEventArgs e)
        {
            // Unlike SetNeverNotify, this handler writes the never-notify flag unconditionally,
            // after the balloon has been closed.
            LogHelper.Log("[LACInstallBalloon] [SetNeverNotify] 用户选中了'不再提醒'，开始设置注册项。");
            CloseBalloon();
            RegistryHelper.Instance.SetLACNeverNotify();
        }
    }
}

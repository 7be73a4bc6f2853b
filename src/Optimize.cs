/*
 * Runs the game acceleration steps and undoes them. When gaming boost is enabled,
 * AccelerateBackground stops the running services listed in ServiceStatus.ServiceStatusCollection
 * and asks the plugin to free memory, each after a short delay and on a background task. The state
 * needed for undoing is persisted through RecoveryDataOperation: the InGameAccelerating flag, the
 * service list with original statuses, and the original game mode. StartRecovery restarts services
 * that were running before and deletes the saved data, and RecoveryDataForExceptionExit gives it
 * the saved data after an abnormal exit. KillProcesses ends chosen processes and totals their
 * recorded memory.
 */
using GarriTra.Model;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace GarriTra
{
    /// <summary>
    /// 优化控制类
    /// </summary>
    public class Optimize
    {
        /// <summary>
        /// 事件处理
        /// </summary>
        public event EventHandler CloseServiceCompletedEvent;

        /// <summary>
        /// Created on first access to Instance and then kept for the life of the process.
        /// </summary>
        private static Optimize instance;

        private Optimize()
        {
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static Optimize Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Optimize();
                }

                return instance;
            }
        }

        /// <summary>
        /// StopServices and CleanMemory are started without awaiting. Each returns at its first
        /// delay, so this first record is saved before any service is stopped; StopServices saves
        /// it again once the services are stopped.
        /// </summary>
        public void AccelerateBackground()
        {
            if (RegistryHelper.Instance.GetIsGamingBoost())
            {
                StopServices();

                CleanMemory();
            }

            // Recovery data is also saved when only OC mode is on, so the original game mode is
            // recorded even when no service changes.
            if (RegistryHelper.Instance.GetIsGamingBoost() || RegistryHelper.Instance.GetIsPerformOCMode())
            {
                SaveRecoveryDataFile();
            }
        }

        /// <summary>
        /// 保存恢复相关数据。
        /// </summary>
        public void SaveRecoveryDataFile()
        {

            // Captures the collection object itself, whose entries StopServices fills in, together
            // with the flag and the original game mode; StartRecovery restores these same three
            // values.
            var data = new RecoveryData
            {
                InGameAccelerating = GlobalCurrentStatus.InGameAccelerating,
                ServiceStatusCollection = ServiceStatus.ServiceStatusCollection,
                OriginalGameMode = GlobalCurrentStatus.OriginalGameMode
            };

            RecoveryDataOperation.Save(data);
        }

        /// <summary>
        /// 停止服务。
        /// </summary>
        public async Task StopServices()
        {
            // The caller resumes at this await, so AccelerateBackground continues while the
            // one-second delay runs.
            await Task.Delay(1000);
            await Task.Run(() =>
            {
                try
                {
                    LogHelper.Log("[Optimize] [GameAccelerate] 开始停止服务。");
                    var serviceControllers = ServiceController.GetServices();
                    foreach (var ss in ServiceStatus.ServiceStatusCollection)
                    {
                        // Only the system name is lowered before comparing, so entries in
                        // ServiceStatusCollection must already be lower case to match.
                        var serviceController = serviceControllers.FirstOrDefault(p => p.ServiceName.ToLower() == ss.ServiceName);
                        if (serviceController != null)
                        {
                            ss.DisplayName = serviceController.DisplayName;
                            // OriginalStatus is recorded before any stop; StartRecovery restarts a
                            // service only if this was Running.
                            ss.OriginalStatus = serviceController.Status;
                            ss.ServiceType = serviceController.ServiceType;
                            ss.StartType = serviceController.StartType;
                            ss.CurrentStatus = serviceController.Status;
                            ss.IsExist = true;

                            if (serviceController.Status == ServiceControllerStatus.Running &&
                                serviceController.CanStop)
                            {
                                // Stop sends the request without waiting for the service to finish
                                // stopping, and CurrentStatus is set to Stopped right away.
                                serviceController.Stop();
                                ss.CurrentStatus = ServiceControllerStatus.Stopped;
                                // Set once a service is stopped, so StartRecovery restarts it even
                                // if a later service throws.
                                GlobalCurrentStatus.InGameAccelerating = true;
                            }
                            LogHelper.Log($"[Optimize] [StopServices] service_name = {ss.ServiceName} \t original_status = {ss.OriginalStatus} \t current_status = {ss.CurrentStatus} \t service_type = {ss.ServiceType} \t display_name = {ss.DisplayName}");

                        }
                        else
                        {
                            // Services not installed on this machine stay in the list but are
                            // flagged, and StartRecovery finds no controller for them.
                            ss.IsExist = false;
                        }
                    }
                    // StartRecovery restarts services only when this is true.
                    GlobalCurrentStatus.InGameAccelerating = true;
                    SaveRecoveryDataFile();
                    Array.ForEach(serviceControllers, p => p.Dispose());
                }
                catch (Exception e)
                {
                    LogHelper.Log($"[Optimize] [StopServices] 优化性能停止服务时异常：ex = {e.Message}");
                    // The services stopped before the exception are recorded for recovery too.
                    SaveRecoveryDataFile();
                }
            });
            LogHelper.Log("[Optimize] [StopServices] 完成停止服务优化。");

            // Raised after the background work ends, whether or not it failed, with null sender
            // and arguments.
            CloseServiceCompletedEvent?.Invoke(null, null);

        }

        /// <summary>
        /// 释放内存。
        /// </summary>
        public async Task CleanMemory()
        {
            //只有内存优化开关启动时候才进行释放内存
            if (RegistryHelper.Instance.GetIsGamingBoost() == false)
                return;

            // Waits two seconds, one more than StopServices, then asks the plugin to free memory
            // on a pool thread.
            await Task.Delay(2000);
            await Task.Run(() =>
            {
                PluginDll.Instance.CleanMemory();
            });

            LogHelper.Log($"[Optimize] [CleanMemory] 完成调用清理内存优化。");
        }

        /// <summary>
        /// 异常或非正常退出的条件下恢复数据。
        /// </summary>
        public void RecoveryDataForExceptionExit()
        {
            // Deleting the saved data before recovering means a crash during recovery is not
            // replayed at the next start; StartRecovery deletes it again at the end.
            var data = RecoveryDataOperation.Read();
            if (data != null)
            {
                LogHelper.Log($"[Optimize] [RecoveryDataForExceptionExit] 找到恢复配置数据，准备开始恢复配置。");
                RecoveryDataOperation.Delete();
                StartRecovery(data);
            }
            else
            {
                LogHelper.Log($"[Optimize] [RecoveryDataForExceptionExit] 未找到恢复配置数据。");
            }
        }

        /// <summary>
        /// 开始恢复，将服务还原至随意模式下状态
        /// </summary>
        public void StartRecovery(RecoveryData data = null)
        {
            // Given data overwrites the current state, including replacing
            // ServiceStatusCollection; without data, the in-memory state from this session is
            // used.
            if (data != null)
            {
                GlobalCurrentStatus.InGameAccelerating = data.InGameAccelerating;
                ServiceStatus.ServiceStatusCollection = data.ServiceStatusCollection;
                GlobalCurrentStatus.OriginalGameMode = data.OriginalGameMode;
            }
            if (GlobalCurrentStatus.InGameAccelerating)
            {
                // Cleared first, so a second call, such as one at exit after one at startup, finds
                // nothing to undo.
                GlobalCurrentStatus.InGameAccelerating = false;
                try
                {
                    var serviceControllers = ServiceController.GetServices();
                    foreach (var ss in ServiceStatus.ServiceStatusCollection)
                    {
                        // 修复启动软件时，PC设置电源计划是手动，且该服务是手动，启动软件会报错
                        var serviceController = serviceControllers.FirstOrDefault(p => p.ServiceName.ToLower() == ss.ServiceName);

                        if (serviceController != null)
                        {
                            // Only services that are stopped now and were running before
                            // acceleration are started; services that were already stopped
                            // beforehand stay stopped.
                            if (serviceController.Status == ServiceControllerStatus.Stopped &&
                                ss.OriginalStatus == ServiceControllerStatus.Running)
                            {
                                // A service that fails to start is logged, and the rest are
                                // still restarted.
                                try
                                {
                                    serviceController.Start();
                                }
                                catch (Exception e)
                                {
                                    LogHelper.Log($"[Optimize] [StartRecovery] 启动服务异常：service_name = {ss.ServiceName}, ex = {e.Message}");
                                }
                            }
                            // Refresh rereads the status, which may still show a pending state
                            // because Start does not wait.
                            serviceController.Refresh();
                            ss.CurrentStatus = serviceController.Status;
                            LogHelper.Log($"[Optimize] [StartRecovery] service_name = {ss.ServiceName} \t original_status = {ss.OriginalStatus} \t current_status = {ss.CurrentStatus} \t service_type = {ss.ServiceType} \t display_name = {ss.DisplayName}");
                        }
                    }
                    Array.ForEach(serviceControllers, p => p.Dispose());

                    LogHelper.Log("[Optimize] [StartRecovery] 完成游戏加速设置的恢复。");
                }
                catch (Exception e)
                {
                    LogHelper.Log($"[Optimize] [StartRecovery] 优化性能停止服务时异常：ex = {e.Message}");
                }
            }

            // Runs whether or not a recovery happened, so the saved data does not outlive a
            // recovery attempt.
            RecoveryDataOperation.Delete();
        }

        /// <summary>
        /// 结束选中进程，返回释放的总容量
        /// </summary>
        /// <param name="selectedItems"></param>
        /// <returns></returns>
        public async Task<int> KillProcesses(List<ProcessInfo> selectedItems)
        {
            int totalSize = 0;
            await Task.Run(() =>
            {
                // Sizes come from the Memory captured in ProcessInfo and are added once Kill has
                // returned. A process that has already exited or cannot be ended throws, so it is
                // logged and not counted.
                foreach (ProcessInfo process in selectedItems)
                {
                    try
                    {
                        // GetProcessById throws for an id with no running process, and the catch
                        // below logs that.
                        using var p = System.Diagnostics.Process.GetProcessById(process.Id);
                        if (p != null)
                        {
                            p.Kill();
                            // Example: two items with Memory 100 and 50, where the second has
                            // already exited, return 100.
                            totalSize += process.Memory;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log($"[Optimize] [KillProcesses] 结束选中的进程时异常：ex = {ex.Message}");
                    }
                }
            });

            return totalSize;
        }
    }
}

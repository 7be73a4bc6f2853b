/*
 * Saves, reads and clears one RecoveryData object, stored as a JSON string through
 * RegistryHelper.Instance. All three methods take the same static lock around the registry access,
 * so calls from different threads in this process run one at a time. Each method catches any
 * exception, logs its message and returns false or null instead of throwing. Delete does not
 * remove the value; it writes an empty string, which Read then treats as having no data.
 */
using H.NotifyIcon;
using GarriTra.Model;
using GarriTra.Util;
using Microsoft.Win32;
using System;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Web.Security;
using System.Windows;
using System.Windows.Controls;

namespace GarriTra
{
    public class RecoveryDataOperation
    {
        /// <summary>
        /// This object guards the registry value, not a log, despite its name, and is the single
        /// lock shared by Save, Read and Delete.
        /// </summary>
        private static readonly object logLock = new object();

        /// <summary>

        /// 保存数据

        /// </summary>

        /// <param name="data"></param>

        /// <returns></returns>

        public static bool Save(RecoveryData data)
        {
            try
            {
                // Serialization runs before the lock, so only the registry write is held under it;
                // a serialization failure still lands in the catch and returns false.
                var jsonStr = JsonHelper.ObjectToString(data);
                lock (logLock)
                {
                    RegistryHelper.Instance.SetRecoveryData(jsonStr);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[RecoveryDataFile] [Save] 保存数据异常：ex = {ex.Message}");
                return false;
            }
        }

        /// <summary>

        /// 读取数据

        /// </summary>

        /// <returns></returns>

        public static RecoveryData Read()
        {
            try
            {
                RecoveryData data = null;
                lock (logLock)
                {
                    var jsonStr = RegistryHelper.Instance.GetRecoveryData();
                    // A null or empty stored string, as left by Delete, gives null without any
                    // parse attempt.
                    if (!string.IsNullOrEmpty(jsonStr))
                    {
                        data = JsonHelper.StringToObject<RecoveryData>(jsonStr);
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[RecoveryDataFile] [Read] 读取数据异常：ex = {ex.Message}");
                // Callers cannot tell a failed read from having no saved data, since both return
                // null.
                return null;
            }
        }

        /// <summary>

        /// 删除数据

        /// </summary>

        public static bool Delete()
        {
            try
            {
                lock (logLock)
                {
                    RegistryHelper.Instance.SetRecoveryData("");
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[RecoveryDataFile] [Delete] 删除数据异常：ex = {ex.Message}");
                return false;
            }
        }
    }
}

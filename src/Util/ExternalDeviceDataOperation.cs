/*
 * Stores one ExternalDeviceData value as JSON in the registry through RegistryHelper, with Save,
 * Read and Delete serialized by logLock. Delete writes an empty string, and Read treats that as no
 * data and returns null. After logging any exception, Read returns null and Save and Delete return
 * false.
 */
using GarriTra.Model;
using System;

namespace GarriTra.Util
{
    /// <summary>
    /// 外设缓存数据操作
    /// </summary>
    public class ExternalDeviceDataOperation
    {
        private static readonly object logLock;

        static ExternalDeviceDataOperation()
        {
            logLock = new object();
        }

        /// <summary>
        /// 保存外设缓存数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool Save(ExternalDeviceData data)
        {
            try
            {
                // Serialization happens outside the lock; only the registry write is serialized.
                var dateStr = JsonHelper.ObjectToString(data);
                lock (logLock)
                {
                    RegistryHelper.Instance.SetExternalDeviceData(dateStr);
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Log($"[ExternalDeviceDataFile] [Save] 保存数据异常：ex = {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// 读取外设缓存数据
        /// </summary>
        /// <returns></returns>
        public static ExternalDeviceData Read()
        {
            try
            {
                ExternalDeviceData data = null;

                lock (logLock)
                {
                    string str = RegistryHelper.Instance.GetExternalDeviceData();
                    // Both null and the empty string left by Delete give a null result.
                    if (!string.IsNullOrEmpty(str))
                    {
                        data = (ExternalDeviceData)JsonHelper.StringToObject<ExternalDeviceData>(str);
                    }
                }

                return data;
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[ExternalDeviceDataFile] [Read] 读取数据异常：ex = {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// 删除外设缓存数据
        /// </summary>
        public static bool Delete()
        {
            try
            {
                lock (logLock)
                {
                    RegistryHelper.Instance.SetExternalDeviceData("");
                }

                return true;
            }
            catch (Exception e)
            {
                LogHelper.Log($"[ExternalDeviceDataFile] [Delete] 删除数据异常：ex = {e.Message}");
                return false;
            }
        }
    }

}

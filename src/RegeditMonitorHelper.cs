/*
 * Declares Win32 constants, flag enums and P/Invoke signatures for watching registry keys for
 * changes, with no state or logic of its own. Used together, these follow the Win32 pattern: open
 * a key with RegOpenKeyEx on a hive such as HKEY_CURRENT_USER with a mask that includes Notify,
 * create an event with CreateEvent, arm it with RegNotifyChangeKeyValue, then block in
 * WaitForSingleObject or WaitForMultipleObjects. SetEvent can wake a waiter, and CloseHandle and
 * RegCloseKey release the event and key handles.
 */
using System;

using System.Runtime.InteropServices;
namespace GarriTra
{
    public class RegeditMonitorHelper
    {
        /// <summary>
        /// Values are passed as RegOpenKeyEx's options argument; Flags allows combining them with
        /// |.
        /// </summary>
        [Flags]
        public enum RegOption
        {
            NonVolatile = 0,
            Volatile = 1,
            CreateLink = 2,
            BackupRestore = 4,
            OpenLink = 8
        }

        /// <summary>
        /// This is the access mask for RegOpenKeyEx. Read and Execute both equal 0x00020019, which
        /// is standard read rights plus QueryValue, EnumerateSubKeys and Notify (0x1 | 0x8 | 0x10 =
        /// 0x19), so either one allows change notification.
        /// </summary>
        [Flags]
        public enum RegSAM
        {
            QueryValue = 0x00000001,
            SetValue = 0x00000002,
            CreateSubKey = 0x00000004,
            EnumerateSubKeys = 0x00000008,
            Notify = 0x00000010,
            CreateLink = 0x00000020,
            WOW64_32Key = 0x00000200,
            WOW64_64Key = 0x00000100,
            WOW64_Res = 0x00000300,
            Read = 0x00020019,
            Write = 0x00020006,
            Execute = 0x00020019,
            AllAccess = 0x000f003f
        }
        #region  API DllImport
        /// <summary>
        /// These notify filters are bit flags to OR together for notifyFilter; for example, NAME |
        /// LAST_SET = 0x5 reports subkeys being added or deleted as well as value changes.
        /// </summary>
        public static int REG_NOTIFY_CHANGE_NAME = (0x00000001);
        public static int REG_NOTIFY_CHANGE_ATTRIBUTES = (0x00000002);
        public static int REG_NOTIFY_CHANGE_LAST_SET = (0x00000004);
        public static int REG_NOTIFY_CHANGE_SECURITY = (0x00000008);
        /// <summary>
        /// Predefined hive handles, typed uint to match RegOpenKeyEx's first parameter.
        /// </summary>
        public static uint HKEY_CURRENT_USER = 0x80000001;
        public static uint HKEY_LOCAL_MACHINE = 0x80000002;
        /// <summary>
        /// Passing INFINITE as dwMilliseconds makes the wait functions block until an object is
        /// signaled; WaitForSingleObject then returns 0.
        /// </summary>
        public const uint INFINITE = 0xFFFFFFFF;
        public const int ERROR_SUCCESS = 0;
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint WaitForSingleObject(
            IntPtr hHandle,
            uint dwMilliseconds
            );

        [DllImport("kernel32.dll")]
        public static extern uint WaitForMultipleObjects(
            uint nCount,//handle个数
            IntPtr[] lpHandles,
            [MarshalAs(UnmanagedType.Bool)] 
         bool bWaitAll,//是否都变换
        uint dwMilliseconds//INFINITE无限等待，直到监测到变换
            );

        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateEvent(
            IntPtr lpEventAttributes,//LPSECURITY_ATTRIBUTES...NULL,
            [MarshalAs(UnmanagedType.Bool)] 
           bool bManualReset,
            [MarshalAs(UnmanagedType.Bool)] 
           bool bInitialState,
            string lpName   //名字可无
            );


        /// <summary>
        /// With asynchronous true, the call returns at once and the event is signaled on the next
        /// matching change. Each call reports only one change, so it must be called again after
        /// every wait to keep watching; ERROR_SUCCESS means it was armed.
        /// </summary>
        [DllImport("Advapi32.dll")]
        public static extern int RegNotifyChangeKeyValue(
          IntPtr hKey,//已打开的一个注册表句柄
          [MarshalAs(UnmanagedType.Bool)] 
         bool watchSubtree,//是否观察子树
         int notifyFilter,//监测类型
         IntPtr hEvent,//事件句柄
         [MarshalAs(UnmanagedType.Bool)] 
         bool asynchronous);//是否异步

        /// <summary>
        /// Returns ERROR_SUCCESS on success and writes the opened key into phkResult; that handle
        /// is released with RegCloseKey, not CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern int RegOpenKeyEx(
            uint hKey,
            string lpSubKey,
            RegOption dwOptions,
            RegSAM samDesired,
            ref IntPtr phkResult
            );
        /// <summary>
        /// Despite the parameter name, this takes the event handle from CreateEvent; signaling it
        /// releases a waiter without any registry change.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr SetEvent(IntPtr lpEventAttributes);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll")]
        public static extern int RegCloseKey(IntPtr hKey);

        #endregion
    }
}

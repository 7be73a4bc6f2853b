/*
 * Win32 imports and the structures used to hand a block of data to another window through
 * WM_COPYDATA.
 */
using System;
using System.Runtime.InteropServices;

namespace GarriTra.Common
{
    /// <summary>
    /// user32 / kernel32 接口
    /// </summary>
    public static class NativesApi
    {
        public const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        public static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// SetWindowLongPtr is exported only by 64-bit user32, so the 32-bit SetWindowLong is
        /// declared alongside it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        public static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// Lets a caller clear the error code first, since a zero from SetWindowLong can be a valid
        /// old value.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        public static extern void SetLastError(int dwErrorCode);
    }

    public static class LzWindowMessage
    {
        public const int WM_COPYDATA = NativesApi.WM_COPYDATA;
    }

    /// <summary>
    /// WM_COPYDATA 携带的数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CopyDataStruct
    {
        public IntPtr dwData;
        /// <summary>
        /// Byte length of the block that lpData points to.
        /// </summary>
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>
    /// 发送给主程序的自启动消息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LZ_MSG_SELF_RUN_LZMAIN
    {
        /// <summary>
        /// Marshaled inline as a fixed 260-character buffer; longer strings are cut to fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Data;
    }
}

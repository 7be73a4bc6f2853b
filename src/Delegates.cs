/*
 * Shared delegate signatures for native callbacks and UI events, plus the unmanaged pointer pair
 * struct.
 */
using GarriTra.Model;
using System;
using System.Runtime.InteropServices;

namespace GarriTra
{
    /// <summary>
    /// 原生插件的通知回调：分类与 JSON 数据
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void PluginNotifyCallback(string category, string json);

    public delegate void GameSDKDelegate(object sender, GameSDKReceivedData data);

    public delegate void CloseDelegate();

    /// <summary>
    /// 埋点参数对，键和值都是 BSTR
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ParamPair
    {
        /// <summary>
        /// Both fields are raw pointers. The struct itself does not allocate or free the strings.
        /// </summary>
        public IntPtr Key;
        public IntPtr Value;
    }
}

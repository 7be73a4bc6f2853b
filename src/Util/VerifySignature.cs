/*
 * Checks a file's Authenticode signature by calling WinVerifyTrust in wintrust.dll through
 * P/Invoke. Verify resolves the path, writes a WINTRUST_FILE_INFO into unmanaged memory, points a
 * WINTRUST_DATA at it, then runs a verify step and a close step on the same data. Every failure,
 * from a missing file to an absent DLL, returns false instead of throwing. Once the unmanaged
 * block has been allocated, the finally block releases it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GarriTra.Util
{
    /// <summary>
    /// 数字签名校验（Authenticode，WinVerifyTrust）
    /// </summary>
    public class VerifySignature
    {
        #region wintrust.dll
        /// <summary>
        /// WINTRUST_ACTION_GENERIC_VERIFY_V2
        /// </summary>
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        /// <summary>
        /// These are the WinTrust flag values for no UI, no revocation lookup, a file subject, and
        /// the verify and close state actions.
        /// </summary>
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_REVOKE_NONE = 0;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_VERIFY = 1;
        private const uint WTD_STATEACTION_CLOSE = 2;

        /// <summary>
        /// The field order and types must match the native structure, because it is copied byte for
        /// byte into unmanaged memory. CharSet.Unicode marshals the path as a wide string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        /// <summary>
        /// Each field is laid out like the native WINTRUST_DATA, and cbStruct tells the API how
        /// large the passed structure is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WINTRUST_DATA
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
            public IntPtr pSignatureSettings;
        }

        [DllImport("wintrust.dll", ExactSpelling = true)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [In] ref Guid pgActionID, [In, Out] ref WINTRUST_DATA pWVTData);
        #endregion

        /// <summary>
        /// 校验文件的数字签名。True only when WinVerifyTrust returns 0 (a valid, trusted Authenticode
        /// signature). A missing or unsigned file, and any failure to run the check (no wintrust.dll,
        /// as on Linux/Mono), give false.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool Verify(string path)
        {
            // This stays zero until allocation, so the finally block frees only memory that was
            // actually allocated.
            IntPtr pFile = IntPtr.Zero;
            // This is set only after StructureToPtr has run. Destroying a block that was never
            // written would free whatever pointer the uninitialised memory happened to hold.
            bool fileInfoWritten = false;
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return false;
                }

                // An invalid path makes GetFullPath throw, and the catch turns that into false.
                var fullPath = Path.GetFullPath(path);
                if (!File.Exists(fullPath))
                {
                    LogHelper.Log($"[VerifySignature] [Verify] 文件不存在：path = {fullPath}");
                    return false;
                }

                var fileInfo = new WINTRUST_FILE_INFO
                {
                    cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)),
                    pcwszFilePath = fullPath,
                    hFile = IntPtr.Zero,
                    pgKnownSubject = IntPtr.Zero
                };
                pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                Marshal.StructureToPtr(fileInfo, pFile, false);
                fileInfoWritten = true;

                var data = new WINTRUST_DATA
                {
                    cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA)),
                    dwUIChoice = WTD_UI_NONE,
                    fdwRevocationChecks = WTD_REVOKE_NONE,
                    dwUnionChoice = WTD_CHOICE_FILE,
                    pFile = pFile,
                    dwStateAction = WTD_STATEACTION_VERIFY
                };
                var action = WINTRUST_ACTION_GENERIC_VERIFY_V2;

                // Zero means the signature is valid and trusted; any other value is a failure
                // code.
                int result = WinVerifyTrust(IntPtr.Zero, ref action, ref data);

                // Releases the state data that the verify step allocated.
                data.dwStateAction = WTD_STATEACTION_CLOSE;
                // The close step runs even when verification failed, and before the result is
                // examined; its own return value is ignored.
                WinVerifyTrust(IntPtr.Zero, ref action, ref data);

                if (result != 0)
                {
                    LogHelper.Log($"[VerifySignature] [Verify] 签名校验失败：path = {fullPath}, result = 0x{result:X8}");
                }
                return result == 0;
            }
            catch (Exception ex)
            {
                // DllNotFoundException / EntryPointNotFoundException where wintrust.dll is absent,
                // or any other failure: the check cannot vouch for the file.
                LogHelper.Log($"[VerifySignature] [Verify] 签名校验异常：path = {path}, ex = {ex.Message}");
                return false;
            }
            finally
            {
                if (pFile != IntPtr.Zero)
                {
                    // Frees the path string that StructureToPtr allocated, then the block itself.
                    if (fileInfoWritten)
                    {
                        Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                    }
                    Marshal.FreeHGlobal(pFile);
                }
            }
        }
    }
}

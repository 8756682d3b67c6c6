using System;
using System.Runtime.InteropServices;

namespace Telvonex.SystemReport.Private.EventLogs
{
    /// <summary>
    /// Advapi32 API declaration to interact with Windows Event Logs.
    /// </summary>
    internal interface INativeMethods
    {
        /// <summary>
        /// Returns a raw event log handle; it has to be released with CloseEventLog.
        /// </summary>
        IntPtr OpenEventLog(string serverName, string sourceLogName);

        [return: MarshalAs(UnmanagedType.Bool)]
        bool CloseEventLog(IntPtr eventLogHandle);

        /// <summary>
        /// The BOOL result is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        bool BackupEventLog(IntPtr eventLogHandle, string backupFile);
    }
}

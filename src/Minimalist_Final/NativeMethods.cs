/*
 * Declares the platform calls Minimalist makes: service control manager calls in advapi32,
 * SystemParametersInfoW and ExitWindowsEx in user32, CoUninitialize in ole32 and the C runtime's
 * exit. Service handles are typed as pointers to SC_HANDLE__, so a handle from OpenSCManagerW
 * feeds OpenServiceW and each one goes back through CloseServiceHandle.
 */
using System.Runtime.InteropServices;

namespace Minimalist_Final
{
    //the Windows functions that Minimalist calls
    unsafe class NativeMethods
    {
        /// <summary>
        /// SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error after a
        /// zero or null return; the names travel as nint, so passing 0 sends a null pointer.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern SC_HANDLE__* OpenSCManagerW(nint lpMachineName, nint lpDatabaseName, uint dwDesiredAccess);
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern SC_HANDLE__* OpenServiceW(SC_HANDLE__* hSCManager, char* lpServiceName, uint dwDesiredAccess);
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int CloseServiceHandle(SC_HANDLE__* hSCObject);
        //lpServiceStatus: SERVICE_STATUS, seven DWORDs
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int QueryServiceStatus(SC_HANDLE__* hService, uint* lpServiceStatus);
        //lpServiceConfig: QUERY_SERVICE_CONFIGW, dwServiceType and dwStartType first
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int QueryServiceConfigW(SC_HANDLE__* hService, uint* lpServiceConfig, uint cbBufSize, uint* pcbBytesNeeded);
        /// <summary>
        /// Each optional string is an nint, so passing 0 sends a null pointer for that argument.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int ChangeServiceConfigW(SC_HANDLE__* hService, uint dwServiceType, uint dwStartType, uint dwErrorControl, nint lpBinaryPathName, nint lpLoadOrderGroup, nint lpdwTagId, nint lpDependencies, nint lpServiceStartName, nint lpPassword, nint lpDisplayName);
        /// <summary>
        /// lpServiceStatus must point at seven writable uints, the same layout as for
        /// QueryServiceStatus.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int ControlService(SC_HANDLE__* hService, uint dwControl, uint* lpServiceStatus);
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int StartServiceW(SC_HANDLE__* hService, uint dwNumServiceArgs, nint lpServiceArgVectors);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SystemParametersInfoW(uint uiAction, uint uiParam, void* pvParam, uint fWinIni);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int ExitWindowsEx(uint uFlags, uint dwReason);
        [DllImport("ole32.dll")]
        public static extern void CoUninitialize();
        [DllImport("msvcrt.dll")]
        public static extern void exit(int status);
    }
}

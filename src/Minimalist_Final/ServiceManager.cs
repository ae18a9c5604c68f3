/*
 * Drives the Windows service control manager through native calls to check, stop-and-disable and
 * start-and-enable services by name, returning 0 or a Win32 error code. OpenSCM stores one static
 * manager handle that the other methods open services through, so it must succeed first, and
 * CloseSCM releases it afterwards. Stop and start each open their own service handle, apply the
 * change and poll the state through WaitForState before closing that handle.
 */
using System.Runtime.InteropServices;
using System.Threading;

namespace Minimalist_Final
{
    class ServiceManager
    {
        /// <summary>
        /// Null until OpenSCM succeeds; CloseSCM does not reset it.
        /// </summary>
        static unsafe SC_HANDLE__* hSCM;
        public static unsafe uint OpenSCM()
        {
            uint e = 0;
            // Access mask 1 is SC_MANAGER_CONNECT, enough to open services by name.
            hSCM = NativeMethods.OpenSCManagerW(0, 0, 1u);
            if (hSCM == null)
                e = (uint)Marshal.GetLastWin32Error();
            return e;
        }
        public static unsafe void CloseSCM()
        {
            if (hSCM != null)
                NativeMethods.CloseServiceHandle(hSCM);
        }
        //0x0424 when the service doesn't exist, 0x0426 when it is disabled, else its current state
        public static unsafe uint CheckService(char* name)
        {
            uint e;
            uint needed;
            // 8192 bytes hold QUERY_SERVICE_CONFIG plus its strings; index 1 is the start type,
            // and 4 there means disabled.
            uint* config = stackalloc uint[2048];
            // Seven DWORDs form SERVICE_STATUS; index 1 is the current state.
            uint* serviceStatus = stackalloc uint[7];
            // Rights 5 combine query-config and query-status only.
            SC_HANDLE__* hService = NativeMethods.OpenServiceW(hSCM, name, 5u);
            if (hService == null)
                return (uint)Marshal.GetLastWin32Error();
            if (NativeMethods.QueryServiceConfigW(hService, config, 8192u, &needed) == 0 || NativeMethods.QueryServiceStatus(hService, serviceStatus) == 0)
                e = (uint)Marshal.GetLastWin32Error();
            else if (config[1] == 4u)
                e = 0x0426;
            else
                e = serviceStatus[1];
            NativeMethods.CloseServiceHandle(hService);
            return e;
        }
        //stops the service and sets its start type to disabled: 0 or the Win32 error
        public static unsafe uint StopAndDisableService(char* name)
        {
            uint e = 0;
            uint* serviceStatus = stackalloc uint[7];
            // 0x37 grants the query, change-config, start and stop rights that the control and
            // config calls need.
            SC_HANDLE__* hService = NativeMethods.OpenServiceW(hSCM, name, 0x37u);
            if (hService == null)
                return (uint)Marshal.GetLastWin32Error();
            if (NativeMethods.ControlService(hService, 1u, serviceStatus) == 0)
                e = (uint)Marshal.GetLastWin32Error();
            //0x0426: not running
            if (e == 0 || e == 0x0426)
                e = WaitForState(hService, 1u);
            // The start type changes only once the service has reached state 1, stopped;
            // 0xFFFFFFFF leaves every other setting unchanged.
            if (e == 0 && NativeMethods.ChangeServiceConfigW(hService, 0xFFFFFFFF, 4u, 0xFFFFFFFF, 0, 0, 0, 0, 0, 0, 0) == 0)
                e = (uint)Marshal.GetLastWin32Error();
            NativeMethods.CloseServiceHandle(hService);
            return e;
        }
        //sets the service's start type to manual and starts it: 0 or the Win32 error
        public static unsafe uint StartAndEnableService(char* name)
        {
            uint e = 0;
            SC_HANDLE__* hService = NativeMethods.OpenServiceW(hSCM, name, 0x37u);
            if (hService == null)
                return (uint)Marshal.GetLastWin32Error();
            // Start type 3 is manual; because of the short-circuit, the service is not started
            // when the config change fails.
            if (NativeMethods.ChangeServiceConfigW(hService, 0xFFFFFFFF, 3u, 0xFFFFFFFF, 0, 0, 0, 0, 0, 0, 0) == 0
                || NativeMethods.StartServiceW(hService, 0, 0) == 0)
                e = (uint)Marshal.GetLastWin32Error();
            //0x0420: already running
            if (e == 0 || e == 0x0420)
                e = WaitForState(hService, 4u);
            NativeMethods.CloseServiceHandle(hService);
            return e;
        }
        //0x041D when the service hasn't reached the state in 30 seconds
        static unsafe uint WaitForState(SC_HANDLE__* hService, uint state)
        {
            uint* serviceStatus = stackalloc uint[7];
            // 300 polls, 100 ms apart, give the 30-second limit; a failed query ends the wait
            // early with its error.
            for (int i = 0; i < 300; i++)
            {
                if (NativeMethods.QueryServiceStatus(hService, serviceStatus) == 0)
                    return (uint)Marshal.GetLastWin32Error();
                if (serviceStatus[1] == state)
                    return 0;
                Thread.Sleep(100);
            }
            return 0x041D;
        }
    }
}

using System.Runtime.InteropServices;

namespace Minimalist_Final
{
    class ServiceManager
    {
        static unsafe SC_HANDLE__* hSCM;
        public static unsafe uint OpenSCM()
        {
            uint e = 0;
            hSCM = Module1.OpenSCManagerW(0, 0, 1u);
            if (hSCM == null)
                e = (uint)Marshal.GetLastWin32Error();
            return e;
        }
        public static unsafe void CloseSCM()
        {
            if (hSCM != null)
                Module1.CloseServiceHandle(hSCM);
        }
    }
}

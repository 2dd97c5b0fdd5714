using System.Diagnostics;
using System.Reflection;

namespace WeldaLio.Services
{
    public static class HostInfo
    {
        /// <summary>
        /// The host program's name: the entry assembly's name, else the process name.
        /// </summary>
        public static string GetHostName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
                return entry.GetName().Name;
            using (Process process = Process.GetCurrentProcess())
            {
                return process.ProcessName;
            }
        }
    }
}

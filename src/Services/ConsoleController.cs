using System;
using System.Runtime.InteropServices;

namespace WeldaLio.Services
{
    public static class ConsoleController
    {
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int processId);

        /// <summary>
        /// Attaches to the console of the given process (-1: the parent) on Windows, so command
        /// output reaches it; elsewhere the output already goes there.
        /// </summary>
        public static void Attach(int processId)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                AttachConsole(processId);
        }
    }
}

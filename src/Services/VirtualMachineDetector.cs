/*
 * Detect sets the one flag that IsVirtualMachine reports, so Detect must run first; until then the
 * answer is false. On Windows it reads the BIOS maker from the registry, and elsewhere it scans
 * /proc/cpuinfo. The registry key stays open until Dispose closes it.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace WeldaLio.Services
{
    /// <summary>
    /// Tells whether the program runs inside a virtual machine: by the BIOS maker on Windows, by
    /// the hypervisor flag of the processor elsewhere.
    /// </summary>
    public sealed class VirtualMachineDetector : IDisposable
    {
        private static readonly string[] VirtualMakers = { "VMware", "innotek", "VirtualBox", "QEMU", "Xen", "Parallels" };

        private RegistryKey _biosKey;
        private bool _isVirtualMachine;

        public void Detect()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                _biosKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS");
                string maker = _biosKey == null ? null : _biosKey.GetValue("SystemManufacturer") as string;
                // The match is on a substring, ignoring case, so a longer maker name that contains
                // one of these names also counts.
                _isVirtualMachine = maker != null && Array.Exists(VirtualMakers, delegate(string name) { return maker.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0; });
                return;
            }
            // Without the file the flag keeps its value, which is false on a first call.
            if (!File.Exists("/proc/cpuinfo"))
                return;
            foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
            {
                // Splitting on spaces and tabs makes hypervisor match only as a whole flag, not as
                // part of a longer word.
                if (line.StartsWith("flags") && Array.IndexOf(line.Split(' ', '\t'), "hypervisor") >= 0)
                    _isVirtualMachine = true;
            }
        }

        public bool IsVirtualMachine()
        {
            return _isVirtualMachine;
        }

        public void Dispose()
        {
            if (_biosKey != null)
                _biosKey.Close();
        }
    }
}

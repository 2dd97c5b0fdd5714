using System;

namespace WeldaLio.Services
{
    public static class LicenseChecker
    {
        private static readonly string[] DeniedHosts = { "dnSpy", "ILSpy", "de4dot", "dotPeek", "Reflector", "x64dbg", "x32dbg", "OllyDbg" };

        /// <summary>
        /// False for an empty name or a known decompiler, deobfuscator or debugger, compared
        /// without case.
        /// </summary>
        public static bool IsAllowed(string hostName)
        {
            if (string.IsNullOrEmpty(hostName))
                return false;
            foreach (string denied in DeniedHosts)
            {
                if (string.Equals(hostName, denied, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}

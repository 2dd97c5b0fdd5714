using System;
using System.Globalization;

namespace WeldaLio.Services
{
    /// <summary>
    /// Shows the registration popup on every x-th launch of a version.
    /// </summary>
    public static class RegistrationPopupTracker
    {
        /// <summary>
        /// True on launch 0, x, 2x... of the launches recorded so far.
        /// </summary>
        public static bool ShouldShow(string version, int x)
        {
            return GetLaunches(version) % Math.Max(x, 1) == 0;
        }

        public static void RegisterLaunch(string version)
        {
            ProjectStorage.WriteValue("popup_launches_" + version, (GetLaunches(version) + 1).ToString(CultureInfo.InvariantCulture));
        }

        private static int GetLaunches(string version)
        {
            int launches;
            if (int.TryParse(ProjectStorage.ReadValue("popup_launches_" + version), NumberStyles.Integer, CultureInfo.InvariantCulture, out launches))
                return launches;
            return 0;
        }
    }
}

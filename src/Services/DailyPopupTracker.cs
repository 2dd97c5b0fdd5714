using System;
using System.Globalization;

namespace WeldaLio.Services
{
    /// <summary>
    /// Shows the registration popup once every x days for a version.
    /// </summary>
    public static class DailyPopupTracker
    {
        private const string DayFormat = "yyyy-MM-dd";

        /// <summary>
        /// True when the popup was never shown, or x or more days have passed since the day stored.
        /// </summary>
        public static bool ShouldShow(string version, int x)
        {
            DateTime shown;
            if (!DateTime.TryParseExact(ProjectStorage.ReadValue("popup_day_" + version), DayFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out shown))
                return true;
            return (DateTime.UtcNow.Date - shown).TotalDays >= x;
        }

        public static void MarkShown(string version)
        {
            ProjectStorage.WriteValue("popup_day_" + version, DateTime.UtcNow.Date.ToString(DayFormat, CultureInfo.InvariantCulture));
        }
    }
}

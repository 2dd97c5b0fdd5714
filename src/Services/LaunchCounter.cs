using System.Globalization;

namespace WeldaLio.Services
{
    public static class LaunchCounter
    {
        /// <summary>
        /// Records how many times this version has been launched in its trial.
        /// </summary>
        public static void Update(string version, int launches)
        {
            ProjectStorage.WriteValue("launches_" + version, launches.ToString(CultureInfo.InvariantCulture));
        }
    }
}

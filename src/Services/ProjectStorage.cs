using System;
using System.IO;

namespace WeldaLio.Services
{
    /// <summary>
    /// Small values kept per user in the user's application data: the license code of each
    /// project, and the launch and popup counters of each version.
    /// </summary>
    public static class ProjectStorage
    {
        public static void SaveLicenseCode(Guid projectId, string licenseCode)
        {
            WriteValue("license_" + projectId, licenseCode);
        }

        public static bool TryGetLicenseCode(Guid projectId, out string licenseCode)
        {
            licenseCode = ReadValue("license_" + projectId);
            return licenseCode != null;
        }

        /// <summary>
        /// Gives the stored value, or null when there is none or it can't be read.
        /// </summary>
        internal static string ReadValue(string name)
        {
            try
            {
                return File.ReadAllText(GetPath(name));
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        internal static void WriteValue(string name, string value)
        {
            File.WriteAllText(GetPath(name), value);
        }

        private static string GetPath(string name)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WeldaLio");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name + ".txt");
        }
    }
}

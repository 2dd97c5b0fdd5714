using System;
using System.IO;
using WeldaLio.Bo;

namespace WeldaLio.Services
{
    public static class PathResolver
    {
        /// <summary>
        /// The folder that keeps the encrypted files, created if missing: beside the program for
        /// the portable (U3) platforms, the user's application data for the user and phone
        /// platforms, and the common application data for the desktop platforms.
        /// </summary>
        public static string GetDataFolder(PlatformType platformType)
        {
            string root;
            switch (platformType)
            {
                case PlatformType.WindowsU3:
                case PlatformType.LinuxU3:
                case PlatformType.MacU3:
                    root = AppDomain.CurrentDomain.BaseDirectory;
                    break;
                case PlatformType.WindowsDesktop:
                case PlatformType.LinuxDesktop:
                case PlatformType.MacDesktop:
                    root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    break;
                default:
                    root = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    break;
            }
            string folder = Path.Combine(root, "WeldaLio");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}

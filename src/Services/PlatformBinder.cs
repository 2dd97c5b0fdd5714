using System;
using System.Security.Cryptography;
using System.Text;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;

namespace WeldaLio.Services
{
    public class PlatformBinder
    {
        /// <summary>
        /// This machine's bindings: the hardware id hashes the machine name, with the user name for
        /// the user platforms and the program's folder instead of the machine for the portable ones.
        /// </summary>
        public PlatformBindings GetBindings(PlatformType platformType)
        {
            string identity = Environment.MachineName;
            if (platformType == PlatformType.WindowsUser || platformType == PlatformType.LinuxUser || platformType == PlatformType.MacUser)
                identity += "|" + Environment.UserName;
            if (platformType == PlatformType.WindowsU3 || platformType == PlatformType.LinuxU3 || platformType == PlatformType.MacU3)
                identity = AppDomain.CurrentDomain.BaseDirectory;

            var bindings = new PlatformBindings();
            bindings.PlatformType = platformType;
            bindings.ComputerName = Environment.MachineName;
            using (SHA256 sha = SHA256.Create())
            {
                bindings.HardwareId = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(identity))).Replace("-", string.Empty);
            }
            return bindings;
        }
    }
}

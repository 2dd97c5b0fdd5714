using System;
using System.IO;

namespace WeldaLio.Services
{
    /// <summary>
    /// Request and answer files for the offline jobs, kept as base64 text so they can travel by
    /// email.
    /// </summary>
    public static class CertificateFile
    {
        /// <summary>
        /// Both give false on any file or format failure.
        /// </summary>
        public static bool Write(string path, byte[] data)
        {
            try
            {
                File.WriteAllText(path, Convert.ToBase64String(data));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool TryRead(string path, out byte[] data)
        {
            data = null;
            try
            {
                data = Convert.FromBase64String(File.ReadAllText(path));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

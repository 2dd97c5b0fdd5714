using System;
using System.IO;
using WeldaLio.Bo.Core;

namespace WeldaLio.Services
{
    /// <summary>
    /// Keeps the user's proxy settings in a plain XML file.
    /// </summary>
    public class ProxySettingsStore
    {
        /// <summary>
        /// Gives the saved settings, or new ones (no proxy) for a null, missing or unreadable file.
        /// </summary>
        public ProxySettings Load(string path)
        {
            if (path == null || !File.Exists(path))
                return new ProxySettings();
            ProxySettings settings = null;
            try
            {
                settings = (ProxySettings)XmlSerialization.Deserialize(XmlSerializers.ProxySettings, File.ReadAllBytes(path));
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return settings ?? new ProxySettings();
        }

        /// <summary>
        /// Gives false when the file can't be written.
        /// </summary>
        public bool Save(string path, ProxySettings settings)
        {
            try
            {
                File.WriteAllBytes(path, XmlSerialization.Serialize(XmlSerializers.ProxySettings, settings));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}

using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;

namespace WeldaLio.Services
{
    /// <summary>
    /// One encrypted XML file in the data folder, named after the store and the product version.
    /// </summary>
    public abstract class EncryptedStore<T> where T : class
    {
        private readonly string _path;
        private readonly XmlSerializer _serializer;

        protected EncryptedStore(string name, PlatformType platformType, string version, XmlSerializer serializer)
        {
            _path = Path.Combine(PathResolver.GetDataFolder(platformType), name + "_" + version + ".dat");
            _serializer = serializer;
        }

        public bool Exists()
        {
            return File.Exists(_path);
        }

        /// <summary>
        /// Gives false when the file stays.
        /// </summary>
        public bool Delete()
        {
            try
            {
                File.Delete(_path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return !File.Exists(_path);
        }

        public void Save(SymmetricKey key, T value)
        {
            File.WriteAllBytes(_path, key.Encrypt(XmlSerialization.Serialize(_serializer, value)));
        }

        /// <summary>
        /// Gives false for a missing file, one written with another key, or one that can't be read.
        /// </summary>
        public bool TryLoad(SymmetricKey key, out T value)
        {
            value = null;
            try
            {
                value = XmlSerialization.Deserialize(_serializer, key.Decrypt(File.ReadAllBytes(_path))) as T;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (CryptographicException)
            {
            }
            return value != null;
        }

        /// <summary>
        /// Loads the value only when the hardware it is bound to is the given bindings' hardware;
        /// null bindings skip that comparison.
        /// </summary>
        protected bool TryLoad(SymmetricKey key, PlatformBindings bindings, Func<T, PlatformBindings> boundTo, out T value)
        {
            if (TryLoad(key, out value) && (bindings == null || (boundTo(value) != null && boundTo(value).HardwareId == bindings.HardwareId)))
                return true;
            value = null;
            return false;
        }
    }
}

using WeldaLio.Bo;

namespace WeldaLio.Services
{
    /// <summary>
    /// Keeps the license server's key, written on the first start.
    /// </summary>
    public class LocalStateStore : EncryptedStore<string>
    {
        public LocalStateStore(PlatformType platformType, string version)
            : base("state", platformType, version, XmlSerializers.ServicesKey)
        {
        }

        public void Create(SymmetricKey key, string servicesKey)
        {
            Save(key, servicesKey);
        }
    }
}

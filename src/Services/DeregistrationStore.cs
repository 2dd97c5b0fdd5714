using WeldaLio.Bo;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Keeps the server's answer to a deregistration.
    /// </summary>
    public class DeregistrationStore : EncryptedStore<LocalUnbindManyHardware>
    {
        public DeregistrationStore(PlatformType platformType, string version)
            : base("deregistration", platformType, version, XmlSerializers.LocalUnbindManyHardware)
        {
        }
    }
}

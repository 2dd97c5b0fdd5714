using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Keeps the registration.
    /// </summary>
    public class RegistrationStore : EncryptedStore<LocalRegistration>
    {
        public RegistrationStore(PlatformType platformType, string version)
            : base("registration", platformType, version, XmlSerializers.LocalRegistration)
        {
        }

        /// <summary>
        /// Gives false too when the registration belongs to other bindings; null bindings skip that
        /// check.
        /// </summary>
        public bool TryLoad(SymmetricKey key, PlatformBindings bindings, out LocalRegistration value)
        {
            return TryLoad(key, bindings, delegate(LocalRegistration registration) { return registration.CurrentBindings; }, out value);
        }
    }
}

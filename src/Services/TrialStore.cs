using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Keeps the trial activation.
    /// </summary>
    public class TrialStore : EncryptedStore<LocalActivation>
    {
        public TrialStore(PlatformType platformType, string version)
            : base("trial", platformType, version, XmlSerializers.LocalActivation)
        {
        }

        /// <summary>
        /// Gives false too when the trial belongs to other bindings; null bindings skip that check.
        /// </summary>
        public bool TryLoad(SymmetricKey key, PlatformBindings bindings, out LocalActivation value)
        {
            return TryLoad(key, bindings, delegate(LocalActivation activation) { return activation.CurrentBindings; }, out value);
        }
    }
}

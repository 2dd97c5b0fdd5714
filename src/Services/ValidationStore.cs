using WeldaLio.Bo;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Keeps the last license validation, whose date starts the next validation period.
    /// </summary>
    public class ValidationStore : EncryptedStore<LocalLicenseValidation>
    {
        public ValidationStore(PlatformType platformType, string version)
            : base("validation", platformType, version, XmlSerializers.LocalLicenseValidation)
        {
        }
    }
}

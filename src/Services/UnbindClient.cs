using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Releases machines from a license.
    /// </summary>
    public class UnbindClient : ServiceClient
    {
        public UnbindClient(ProjectOptionsManualProtection project, ProxySettings proxySettings)
            : base(project, proxySettings)
        {
        }

        /// <summary>
        /// The server's answer holds one result per binding; null when there is no answer.
        /// </summary>
        public LocalUnbindManyHardware Unbind(string licenseCode, PlatformBindings[] bindings)
        {
            ServiceRequest request = NewRequest(MessageType.UnbindHardwareRequest);
            request.LicenseCode = licenseCode;
            request.BindingsToUnbind = bindings;
            return Exchange<LocalUnbindManyHardware>(request, XmlSerializers.LocalUnbindManyHardware);
        }
    }
}

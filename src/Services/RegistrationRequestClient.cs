using System;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Constants;

namespace WeldaLio.Services
{
    /// <summary>
    /// Registers a license code, online or through request and answer files.
    /// </summary>
    public class RegistrationRequestClient : ServiceClient
    {
        public RegistrationRequestClient(ProjectOptionsManualProtection project, ProxySettings proxySettings)
            : base(project, proxySettings)
        {
        }

        public byte[] CreateRequest(string licenseCode)
        {
            ServiceRequest request = NewRequest(MessageType.RegistrationRequest);
            request.LicenseCode = licenseCode;
            return Encode(request);
        }

        /// <summary>
        /// Reads the server's answer; an Ok registration is dated now, bound to this machine and
        /// saved.
        /// </summary>
        public LocalRegistration RegisterFromResponse(byte[] response)
        {
            var registration = Decode<LocalRegistration>(XmlSerializers.LocalRegistration, response);
            if (registration != null && registration.ClientResponseCode == ClientRegistrationResponseCode.Ok)
            {
                registration.Date = DateTime.UtcNow;
                registration.CurrentBindings = Bindings;
                new RegistrationStore(Project.PlatformType, Project.Version).Save(Key, registration);
            }
            return registration;
        }
    }
}

using System;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Asks the server whether a license is still valid.
    /// </summary>
    public class ValidationClient : ServiceClient
    {
        public ValidationClient(ProjectOptionsManualProtection project, ProxySettings proxySettings)
            : base(project, proxySettings)
        {
        }

        /// <summary>
        /// The answer is dated now; null when there is no answer.
        /// </summary>
        public LocalLicenseValidation Validate(string licenseCode)
        {
            ServiceRequest request = NewRequest(MessageType.LicenseValidationRequest);
            request.LicenseCode = licenseCode;
            var validation = Exchange<LocalLicenseValidation>(request, XmlSerializers.LocalLicenseValidation);
            if (validation != null)
                validation.Date = DateTime.UtcNow;
            return validation;
        }
    }
}

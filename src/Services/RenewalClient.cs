/*
 * Builds renewal requests carrying both the license code and the renewal code, and decodes the
 * server's answer into a LocalRenewal without storing it. Renew makes the online round trip;
 * CreateRequest and RenewFromResponse serve the same two steps separately, as used for request and
 * answer files.
 */
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Renews a license with a renewal code, online or through request and answer files.
    /// </summary>
    public class RenewalClient : ServiceClient
    {
        public RenewalClient(ProjectOptionsManualProtection project, ProxySettings proxySettings)
            : base(project, proxySettings)
        {
        }

        public byte[] CreateRequest(string licenseCode, string renewalCode)
        {
            ServiceRequest request = NewRequest(MessageType.RenewalRequest);
            request.LicenseCode = licenseCode;
            request.RenewalCode = renewalCode;
            return Encode(request);
        }

        public LocalRenewal RenewFromResponse(byte[] response)
        {
            return Decode<LocalRenewal>(XmlSerializers.LocalRenewal, response);
        }

        /// <summary>
        /// The arguments come in the opposite order to CreateRequest: renewal code first here,
        /// license code first there.
        /// </summary>
        public LocalRenewal Renew(string renewalCode, string licenseCode)
        {
            return RenewFromResponse(Send(CreateRequest(licenseCode, renewalCode)));
        }
    }
}

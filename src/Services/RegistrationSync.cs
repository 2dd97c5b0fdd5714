/*
 * Loads the registration stored for this project and version and, when it carries license info,
 * sends its license code to the server again as a new registration request. The stored file loads
 * only when its bindings match this machine's, read fresh on each call. Synchronize must run
 * before the two getters, which give what it found: the stored registration and the server's
 * answer, which RegisterFromResponse dates and saves again when it is Ok.
 */
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Constants;

namespace WeldaLio.Services
{
    /// <summary>
    /// Loads the stored registration and asks the server for its license again.
    /// </summary>
    public class RegistrationSync
    {
        private readonly ProjectOptionsManualProtection _project;
        private readonly ProxySettings _proxySettings;
        private LocalRegistration _registration;
        /// <summary>
        /// Stays null when nothing was loaded or it had no license info; otherwise holds the
        /// decoded answer, itself null when the server gave none.
        /// </summary>
        private LocalRegistration _updatedRegistration;

        public RegistrationSync(ProjectOptionsManualProtection project, ProxySettings proxySettings)
        {
            _project = project;
            _proxySettings = proxySettings;
        }

        public void Synchronize()
        {
            var store = new RegistrationStore(_project.PlatformType, _project.Version);
            PlatformBindings bindings = new PlatformBinder().GetBindings(_project.PlatformType);
            // The key is derived from the project the same way ServiceClient derives its own, so a
            // file saved after an earlier registration decrypts here; a file bound to other
            // bindings makes TryLoad false and nothing is sent.
            if (!store.TryLoad(KeyProvider.CreateKey(_project.AesEncryptionKey), bindings, out _registration) || _registration.LicenseInfo == null)
                return;
            var client = new RegistrationRequestClient(_project, _proxySettings);
            // An Ok answer is dated now, bound and saved by RegisterFromResponse, so the next load
            // sees the renewed registration.
            _updatedRegistration = client.RegisterFromResponse(client.Send(client.CreateRequest(_registration.LicenseInfo.LicenseCode)));
        }

        public bool TryGetRegistration(out LocalRegistration registration)
        {
            registration = _registration;
            return registration != null;
        }

        /// <summary>
        /// Gives the server's answer only when it was Ok.
        /// </summary>
        public bool TryGetUpdatedRegistration(out LocalRegistration registration)
        {
            registration = _updatedRegistration;
            return registration != null && registration.ClientResponseCode == ClientRegistrationResponseCode.Ok;
        }
    }
}

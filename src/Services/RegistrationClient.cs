using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Constants;
using WeldaLio.Forms;

namespace WeldaLio.Services
{
    /// <summary>
    /// Registers a license code online and shows why it failed.
    /// </summary>
    public class RegistrationClient
    {
        private readonly MessageDisplay _messageDisplay;

        public RegistrationClient(MessageDisplay messageDisplay)
        {
            _messageDisplay = messageDisplay;
        }

        /// <summary>
        /// Gives the server's code, or CannotRegister when there is no answer. A computers-limit
        /// answer that allows unbinding is left to the caller without a message.
        /// </summary>
        public ClientRegistrationResponseCode Register(ProjectOptionsManualProtection project, ProxySettings proxySettings, string licenseCode, out LocalRegistration registration)
        {
            var client = new RegistrationRequestClient(project, proxySettings);
            registration = client.RegisterFromResponse(client.Send(client.CreateRequest(licenseCode)));
            if (registration == null)
            {
                _messageDisplay.Show(LiteralTable.Get(-1609923269));
                return ClientRegistrationResponseCode.CannotRegister;
            }
            if (registration.ClientResponseCode != ClientRegistrationResponseCode.Ok && registration.ClientResponseCode != ClientRegistrationResponseCode.ComputersLimitUnbindAllowed)
                _messageDisplay.Show(registration.Message);
            return registration.ClientResponseCode;
        }
    }
}

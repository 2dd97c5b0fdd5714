using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Constants;

namespace WeldaLio.Services
{
    /// <summary>
    /// Activates the trial, online or through request and answer files.
    /// </summary>
    public class ActivationClient : ServiceClient
    {
        public ActivationClient(ProjectOptionsManualProtection project, ProxySettings proxySettings)
            : base(project, proxySettings)
        {
        }

        public byte[] CreateRequest()
        {
            return Encode(NewRequest(MessageType.ActivationRequest));
        }

        /// <summary>
        /// Reads the server's answer; an Ok activation counts this launch, is bound to this
        /// machine and is saved as the trial.
        /// </summary>
        public LocalActivation ActivateFromResponse(byte[] response)
        {
            var activation = Decode<LocalActivation>(XmlSerializers.LocalActivation, response);
            if (activation != null && activation.ClientResponseCode == ClientActivationResponseCode.Ok)
            {
                activation.Launches = 1;
                activation.CurrentBindings = Bindings;
                new TrialStore(Project.PlatformType, Project.Version).Save(Key, activation);
            }
            return activation;
        }

        public LocalActivation Activate()
        {
            return ActivateFromResponse(Send(CreateRequest()));
        }
    }
}

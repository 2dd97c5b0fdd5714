/*
 * Builds a SubscribeForNewsRequest with the base class, adds the address, and passes it to
 * Exchange with the LocalSubscribeForNews serializer, returning the decoded answer.
 */
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Subscribes an e-mail address to the product's news.
    /// </summary>
    public class NewsSubscriptionClient : ServiceClient
    {
        public NewsSubscriptionClient(ProjectOptionsManualProtection project, ProxySettings proxySettings)
            : base(project, proxySettings)
        {
        }

        public LocalSubscribeForNews Subscribe(string email)
        {
            ServiceRequest request = NewRequest(MessageType.SubscribeForNewsRequest);
            // The address goes out as given; nothing here checks its format.
            request.Email = email;
            return Exchange<LocalSubscribeForNews>(request, XmlSerializers.LocalSubscribeForNews);
        }
    }
}

/*
 * Asks the server for product updates through the ServiceClient base, sending a request that holds
 * only what NewRequest sets.
 */
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// Asks the server for newer versions of the product.
    /// </summary>
    public class UpdateChecker : ServiceClient
    {
        public UpdateChecker(ProjectOptionsManualProtection project, ProxySettings proxySettings)
            : base(project, proxySettings)
        {
        }

        public LocalProductUpdates Check()
        {
            // Unlike the validation and unbind requests, this one sets no license code.
            return Exchange<LocalProductUpdates>(NewRequest(MessageType.CheckUpdatesRequest), XmlSerializers.LocalProductUpdates);
        }
    }
}

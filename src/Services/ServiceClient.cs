using System.Net;
using System.Security.Cryptography;
using System.Xml.Serialization;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Constants;

namespace WeldaLio.Services
{
    /// <summary>
    /// Talks to the license server: requests and answers are XML encrypted with the project's key,
    /// posted to the project's server URL through the user's proxy.
    /// </summary>
    public abstract class ServiceClient
    {
        protected readonly ProjectOptionsManualProtection Project;
        protected readonly SymmetricKey Key;
        protected readonly PlatformBindings Bindings;
        private readonly ProxySettings _proxySettings;

        protected ServiceClient(ProjectOptionsManualProtection project, ProxySettings proxySettings)
        {
            Project = project;
            _proxySettings = proxySettings;
            Key = KeyProvider.CreateKey(project.AesEncryptionKey);
            Bindings = new PlatformBinder().GetBindings(project.PlatformType);
        }

        /// <summary>
        /// A request of this type for this project, version and machine.
        /// </summary>
        protected ServiceRequest NewRequest(MessageType type)
        {
            var request = new ServiceRequest();
            request.Type = type;
            request.ProjectId = Project.ProjectId;
            request.Version = Project.Version;
            request.Bindings = Bindings;
            return request;
        }

        /// <summary>
        /// The request as the server reads it, also what an offline request file holds.
        /// </summary>
        protected byte[] Encode(ServiceRequest request)
        {
            return Key.Encrypt(XmlSerialization.Serialize(XmlSerializers.ServiceRequest, request));
        }

        /// <summary>
        /// Posts an encoded request and gives the server's answer; null when there is none.
        /// </summary>
        public byte[] Send(byte[] request)
        {
            using (var client = new WebClient())
            {
                if (_proxySettings.ProxyType == ProxyType.NoProxy)
                    client.Proxy = null;
                else if (_proxySettings.ProxyType == ProxyType.IeProxy)
                    client.Proxy = WebRequest.GetSystemWebProxy();
                else
                    client.Proxy = new WebProxy(_proxySettings.Host.Address, _proxySettings.Host.Port);
                try
                {
                    return client.UploadData(Project.RemoteServices.Url, request);
                }
                catch (WebException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Decrypts and reads an answer; null when it is missing or unreadable.
        /// </summary>
        protected T Decode<T>(XmlSerializer serializer, byte[] response) where T : class
        {
            if (response == null)
                return null;
            try
            {
                return XmlSerialization.Deserialize(serializer, Key.Decrypt(response)) as T;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the request through the server and reads its answer.
        /// </summary>
        protected T Exchange<T>(ServiceRequest request, XmlSerializer serializer) where T : class
        {
            return Decode<T>(serializer, Send(Encode(request)));
        }
    }
}

using System;
using WeldaLio.Bo.Core;

namespace WeldaLio.Services
{
    public static class KeyProvider
    {
        /// <summary>
        /// The AES key from its base64 text.
        /// </summary>
        public static SymmetricKey CreateKey(string base64)
        {
            return new SymmetricKey(Convert.FromBase64String(base64));
        }

        public static string GetServicesKey(RemoteServices remoteServices)
        {
            return remoteServices.Key;
        }
    }
}

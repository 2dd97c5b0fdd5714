/*
 * One shared XmlSerializer is kept for each type that the stores and clients write or read. The
 * fields are built when the class is first used, so callers pass a field instead of constructing a
 * serializer each time.
 */
using System.Xml.Serialization;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;

namespace WeldaLio.Services
{
    /// <summary>
    /// One serializer per serialized type, built once.
    /// </summary>
    public static class XmlSerializers
    {
        public static readonly XmlSerializer ProjectOptionsManualProtection = new XmlSerializer(typeof(ProjectOptionsManualProtection));
        public static readonly XmlSerializer ProxySettings = new XmlSerializer(typeof(ProxySettings));
        public static readonly XmlSerializer ServiceRequest = new XmlSerializer(typeof(ServiceRequest));
        /// <summary>
        /// The services key is kept as a plain string, so its XML holds only that text.
        /// </summary>
        public static readonly XmlSerializer ServicesKey = new XmlSerializer(typeof(string));
        public static readonly XmlSerializer LocalActivation = new XmlSerializer(typeof(LocalActivation));
        public static readonly XmlSerializer LocalRegistration = new XmlSerializer(typeof(LocalRegistration));
        public static readonly XmlSerializer LocalRenewal = new XmlSerializer(typeof(LocalRenewal));
        public static readonly XmlSerializer LocalLicenseValidation = new XmlSerializer(typeof(LocalLicenseValidation));
        public static readonly XmlSerializer LocalProductUpdates = new XmlSerializer(typeof(LocalProductUpdates));
        /// <summary>
        /// Update infos are read and written as one array, not as an object that wraps them.
        /// </summary>
        public static readonly XmlSerializer LocalProductUpdateInfos = new XmlSerializer(typeof(LocalProductUpdateInfo[]));
        public static readonly XmlSerializer LocalUnbindManyHardware = new XmlSerializer(typeof(LocalUnbindManyHardware));
        public static readonly XmlSerializer LocalSubscribeForNews = new XmlSerializer(typeof(LocalSubscribeForNews));
    }
}

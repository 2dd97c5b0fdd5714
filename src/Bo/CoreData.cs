/*
 * Plain data classes with no logic of their own. They carry the project file's settings, license
 * and order details, machine bindings, proxy settings and the one request shape sent to the
 * license server. PlatformBinder fills PlatformBindings. The project's PlatformType and Version
 * pick where the encrypted stores keep their files and what they are named. FormAssignedPlatforms
 * and ServiceRequest share the same PlatformBindings type, so a chosen machine can go straight
 * into a request.
 */
using System;
using WeldaLio.Bo.PluginsXml;
using WeldaLio.Constants;

namespace WeldaLio.Bo.Core
{
    /// <summary>
    /// The project file (protection.xml) that the host ships beside the program.
    /// </summary>
    public class ProjectOptionsManualProtection
    {
        public Guid ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Together with PlatformType this names the encrypted files: EncryptedStore builds
        /// name_version.dat inside the folder PathResolver picks for the platform, so each version
        /// reads and writes only its own files.
        /// </summary>
        public string Version { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// PathResolver uses this to choose the data folder: beside the program for the U3 types,
        /// common application data for the Desktop types, and the user's application data for any
        /// other value.
        /// </summary>
        public PlatformType PlatformType { get; set; }
        public ProtectionScheme ProtectionScheme { get; set; }

        /// <summary>
        /// Base64 of the 32-byte AES key that encrypts the local files and the server messages.
        /// </summary>
        public string AesEncryptionKey { get; set; }
        public string Watermark { get; set; }
        public RemoteServices RemoteServices { get; set; }
        public TrialPeriod TrialPeriod { get; set; }
        public ProtectionBlockings ProtectionBlockings { get; set; }
        public ProductVersion PublicProductVersion { get; set; }
        public PopupsSettingsV2 PopupsSettingsV2 { get; set; }
    }

    public class RemoteServices
    {
        public string Url { get; set; }
        /// <summary>
        /// KeyProvider.GetServicesKey returns this value unchanged, and LocalStateStore.Create
        /// keeps such a key encrypted with the project's AES key.
        /// </summary>
        public string Key { get; set; }
    }

    public class TrialPeriod
    {
        public bool Enabled { get; set; }
        public long TrialMinutes { get; set; }
    }

    public class ProtectionBlockings
    {
        public bool InsideVirtualMachineDetected { get; set; }
        public bool ChecksumChanged { get; set; }
    }

    public class ProductVersion
    {
        public string Version { get; set; }
    }

    public class LicenseInfo
    {
        public string LicenseCode { get; set; }
        public DateTime FirstRegistrationDate { get; set; }
        public DateTime? LicenseExpiresOnDate { get; set; }
        public DateTime? SupportExpiresOnDate { get; set; }
        public bool UseLicenseValidation { get; set; }
        public int LicenseValidationDays { get; set; }
        public LicenseType LicenseType { get; set; }
        public ProductVersion SupportExpiresByProductVersionExpiresOn { get; set; }
    }

    public class LicenseType
    {
        public int TypeId { get; set; }
    }

    public class OrderInfo
    {
        public DateTime OrderDate { get; set; }
        public string CustomerName { get; set; }
        public string CustomerEmail { get; set; }
    }

    /// <summary>
    /// What ties a license or a trial to one machine.
    /// </summary>
    public class PlatformBindings
    {
        /// <summary>
        /// PlatformBinder copies in the platform type passed to GetBindings.
        /// </summary>
        public PlatformType PlatformType { get; set; }
        /// <summary>
        /// Always Environment.MachineName, even where the hash uses the user name or the program
        /// folder; FormAssignedPlatforms shows it as the row text.
        /// </summary>
        public string ComputerName { get; set; }
        /// <summary>
        /// PlatformBinder sets this to the SHA-256 of the identity text as 64 uppercase hex digits
        /// with no dashes; EncryptedStore's bound TryLoad compares only this member, exactly, to
        /// accept a saved value.
        /// </summary>
        public string HardwareId { get; set; }
    }

    public class ProductUpdateInfo
    {
        public string Version { get; set; }
        public DateTime DatePublished { get; set; }
        public string DownloadLink { get; set; }
        public string Changes { get; set; }
    }

    public class ProxySettings
    {
        public ProxyType ProxyType { get; set; }
        public ProxyHost Host { get; set; }
    }

    public class ProxyHost
    {
        public string Address { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// One request class for every message to the license server; each message fills the members
    /// it needs.
    /// </summary>
    public class ServiceRequest
    {
        public MessageType Type { get; set; }
        public Guid ProjectId { get; set; }
        public string Version { get; set; }
        public PlatformBindings Bindings { get; set; }
        public string LicenseCode { get; set; }
        public string RenewalCode { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Holds the same type that FormAssignedPlatforms.GetPlatformsToUnbind returns.
        /// </summary>
        public PlatformBindings[] BindingsToUnbind { get; set; }
    }
}

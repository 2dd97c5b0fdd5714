/*
 * Server answers as the program keeps them in its encrypted files or hands them to the host. Each
 * class pairs a response code and message with the data that job returned. ActivationClient
 * decodes LocalActivation and fills in the local members before the trial is saved.
 * DeregistrationStore keeps a LocalUnbindManyHardware with one result per released machine.
 */
using System;
using WeldaLio.Constants;

namespace WeldaLio.Bo.Core.Local
{
    /// <summary>
    /// The server's answer to an activation, kept in the trial file.
    /// </summary>
    public class LocalActivation
    {
        public ClientActivationResponseCode ClientResponseCode { get; set; }
        public string Message { get; set; }
        public DateTime AllowedStartDate { get; set; }
        public DateTime AllowedEndDate { get; set; }
        public bool UseLaunchesLimit { get; set; }
        public int LaunchesMax { get; set; }
        /// <summary>
        /// ActivateFromResponse sets this to 1 on an Ok answer after decoding, replacing any value
        /// the server sent; LaunchCounter keeps its own count under launches_version.
        /// </summary>
        public int Launches { get; set; }
        /// <summary>
        /// On an Ok activation this is set to the client's own bindings, so the saved trial carries
        /// the hardware id that a bound load compares against.
        /// </summary>
        public PlatformBindings CurrentBindings { get; set; }
    }

    /// <summary>
    /// The server's answer to a registration, kept in the registration file.
    /// </summary>
    public class LocalRegistration
    {
        public ClientRegistrationResponseCode ClientResponseCode { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
        public LicenseInfo LicenseInfo { get; set; }
        public OrderInfo OrderInfo { get; set; }
        /// <summary>
        /// The machine that made the registration; a bound load in EncryptedStore can compare its
        /// HardwareId with this machine's.
        /// </summary>
        public PlatformBindings CurrentBindings { get; set; }
        /// <summary>
        /// Uses the PlatformBindings type that FormAssignedPlatforms lists, one checkable row per
        /// element.
        /// </summary>
        public PlatformBindings[] AssignedPlatformsBindings { get; set; }
    }

    public class LocalRenewal
    {
        public ClientRenewalResponseCode ClientResponseCode { get; set; }
        public string Message { get; set; }
        public LicenseInfo LicenseInfo { get; set; }
    }

    public class LocalLicenseValidation
    {
        public ClientLicenseValidationResponseCode ClientResponseCode { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
        public LicenseInfo LicenseInfo { get; set; }
    }

    public class LocalProductUpdates
    {
        public ClientCheckUpdatesResponseCode ClientResponseCode { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Server-side entries name their date DatePublished, while the host-facing
        /// LocalProductUpdateInfo calls it PublishDate.
        /// </summary>
        public ProductUpdateInfo[] ProductUpdateInfos { get; set; }
    }

    /// <summary>
    /// One update as the host gets it from CheckForUpdates.
    /// </summary>
    public class LocalProductUpdateInfo
    {
        public string Version { get; set; }
        public DateTime PublishDate { get; set; }
        public string DownloadLink { get; set; }
        public string Changes { get; set; }
    }

    public class LocalUnbindManyHardware
    {
        /// <summary>
        /// DeregistrationStore saves this whole answer encrypted under deregistration_version.dat.
        /// </summary>
        public LocalUnbindHardwareResult[] UnbindResults { get; set; }
    }

    public class LocalUnbindHardwareResult
    {
        public ClientDeregisterSoftwareResponseCode ResponseCode { get; set; }
        public string Message { get; set; }
    }

    public class LocalSubscribeForNews
    {
        public ClientSubscribeForNewsResponseCode ClientResponseCode { get; set; }
        public string Message { get; set; }
    }
}

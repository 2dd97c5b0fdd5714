/*
 * Client-side result codes, time units, popup kinds and proxy modes. The client activation,
 * check-updates, license-validation, registration, renewal and subscribe enums repeat the matching
 * server enums from WeldaLio.Bo.Core with the same numbers. They then append client-only outcomes
 * after those members, so every server member keeps its number here and the extra members never
 * collide with it.
 */
namespace WeldaLio.Constants
{
    public enum ClientActivationRequestResponseCode
    {
        Ok = 0,
        NotRequired = 1,
        AlreadyActivated = 2,
        CannotCreateCertificate = 3
    }

    public enum ClientActivationResponseCode
    {
        /// <summary>
        /// Members 0 to 5 match ActivationResponseCode. NotRequired, AlreadyActivated and
        /// CannotActivate exist only on the client.
        /// </summary>
        Ok = 0,
        WrongRequest = 1,
        ProjectIsPaused = 2,
        ProjectIsBlocked = 3,
        NoTrialPeriod = 4,
        TrialIsExpired = 5,
        NotRequired = 6,
        AlreadyActivated = 7,
        CannotActivate = 8
    }

    public enum ClientCheckUpdatesResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        TooFrequently = 2,
        NotAvailableInSubscription = 3,
        OkButCache = 4,
        CannotCheck = 5
    }

    public enum ClientDeactivateSoftwareResponseCode
    {
        Ok = 0,
        NotActivated = 1,
        CannotDeactivate = 2
    }

    public enum ClientDeregisterSoftwareResponseCode
    {
        /// <summary>
        /// These numbers do not follow UnbindHardwareResponseCode. WrongRequest takes 1 here, so
        /// LicenseNotFound is 2 here but 1 there, and converting between the two must go by name.
        /// </summary>
        Ok = 0,
        WrongRequest = 1,
        LicenseNotFound = 2,
        HardwareNotFound = 3,
        CannotDeregister = 4
    }

    public enum ClientLicenseValidationResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        ProjectIsBlocked = 2,
        LicenseIsNotAvailable = 3,
        LicenseIsBlocked = 4,
        LicenseIsExpired = 5,
        SupportIsExpired = 6,
        HardwareIsNotAssigned = 7,
        /// <summary>
        /// CannotValidate, AlreadyValidated and FeatureIsDisabled, numbered from 8 up, have no
        /// counterpart in LicenseValidationResponseCode.
        /// </summary>
        CannotValidate = 8,
        AlreadyValidated = 9,
        FeatureIsDisabled = 10
    }

    public enum ClientRegistrationRequestResponseCode
    {
        /// <summary>
        /// The RequestResponseCode enums number their own outcomes and do not line up with any
        /// server enum. For example, WrongLicenseCode is 2 here but 10 in
        /// ClientRegistrationResponseCode.
        /// </summary>
        Ok = 0,
        AlreadyRegistered = 1,
        WrongLicenseCode = 2,
        CannotCreateCertificate = 3
    }

    public enum ClientRegistrationResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        ProjectIsPaused = 2,
        ProjectIsBlocked = 3,
        LicenseIsNotAvailable = 4,
        LicenseIsBlocked = 5,
        LicenseIsExpired = 6,
        SupportIsExpired = 7,
        LicenseIsFrozen = 8,
        ComputersLimit = 9,
        WrongLicenseCode = 10,
        ComputersLimitUnbindAllowed = 11,
        CannotRegister = 12
    }

    public enum ClientRenewalRequestResponseCode
    {
        Ok = 0,
        LicenseIsNotAvailable = 1,
        WrongLicenseCode = 2,
        WrongRenewalCode = 3,
        CannotCreateCertificate = 4
    }

    public enum ClientRenewalResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        LicenseIsNotAvailable = 2,
        RenewalIsNotAvailable = 3,
        LicenseIsBlocked = 4,
        RenewalIsBlocked = 5,
        LicenseModeIsDifferent = 6,
        LicenseTypeIsDifferent = 7,
        LicenseNeverExpires = 8,
        SupportNeverExpires = 9,
        RenewalWasUsed = 10,
        ProjectIsBlocked = 11,
        WrongRenewalCode = 12,
        WrongLicenseCode = 13,
        CannotRenew = 14
    }

    public enum ClientSubscribeForNewsResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        WrongEmail = 2,
        AlreadySubscribed = 3,
        CannotSubscribe = 4
    }

    public enum Dimension
    {
        /// <summary>
        /// Runs from the smallest unit, Minutes at 0, to the largest, Months at 4.
        /// </summary>
        Minutes = 0,
        Hours = 1,
        Days = 2,
        Weeks = 3,
        Months = 4
    }

    public enum PopupType
    {
        TrialActivationDirectly = 0,
        TrialRegistrationDirectly = 1,
        TrialActivationByEmail = 2,
        TrialRegistrationByEmail = 3,
        RetailRegistrationDirectly = 4,
        RetailRegistrationByEmail = 5,
        LicenseRenewalDirectly = 6,
        LicenseRenewalByEmail = 7,
        /// <summary>
        /// All is 8, one past the last real popup kind.
        /// </summary>
        All = 8
    }

    public enum ProxyType
    {
        /// <summary>
        /// NoProxy is 0, the default for an unset ProxyType field.
        /// </summary>
        NoProxy = 0,
        IeProxy = 1,
        Custom = 2
    }
}

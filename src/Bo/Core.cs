/*
 * Server-side enumerations for project status, the result of each request kind, and how a license
 * expiry is counted. Each response enum starts with Ok as 0, so a zero or default value reads as
 * success.
 */
using System;

namespace WeldaLio.Bo
{
    [Serializable]
    public enum ProjectStatus
    {
        /// <summary>
        /// ProjectStatus has no member for 0, so a default or uninitialised ProjectStatus value
        /// matches no name.
        /// </summary>
        Active = 1,
        Paused = 2,
        Blocked = 3,
        Redemption = 4,
        ToDestroy = 5
    }
}

namespace WeldaLio.Bo.Core
{
    public enum ActivationResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        ProjectIsPaused = 2,
        ProjectIsBlocked = 3,
        NoTrialPeriod = 4,
        TrialIsExpired = 5
    }

    public enum CheckUpdatesResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        TooFrequently = 2,
        NotAvailableInSubscription = 3
    }

    public enum LicenseExpirationType
    {
        /// <summary>
        /// NotExpires is 0. The other three name what an expiry is counted from: days after
        /// registration, days after creation, or a fixed date.
        /// </summary>
        NotExpires = 0,
        ExpiresAfterDaysRegistration = 1,
        ExpiresAfterDaysCreation = 2,
        ExpiresOnDate = 3
    }

    public enum LicenseValidationResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        ProjectIsBlocked = 2,
        LicenseIsNotAvailable = 3,
        LicenseIsBlocked = 4,
        LicenseIsExpired = 5,
        SupportIsExpired = 6,
        HardwareIsNotAssigned = 7
    }

    public enum RegistrationResponseCode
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
        ComputersLimitUnbindAllowed = 11
    }

    public enum RemoteServicesResponseCode
    {
        /// <summary>
        /// Ok is the only member, so any other number in this type has no name.
        /// </summary>
        Ok = 0
    }

    public enum RenewalResponseCode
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
        WrongLicenseCode = 13
    }

    public enum SubscribeForNewsResponseCode
    {
        Ok = 0,
        WrongRequest = 1,
        WrongEmail = 2,
        AlreadySubscribed = 3
    }

    public enum UnbindHardwareResponseCode
    {
        /// <summary>
        /// Unlike the other response codes here, this enum has no WrongRequest member, so its
        /// failure numbers start at 1 with LicenseNotFound.
        /// </summary>
        Ok = 0,
        LicenseNotFound = 1,
        HardwareNotFound = 2
    }
}

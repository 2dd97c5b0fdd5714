/*
 * Shared enumerations for request kinds, client platforms and protection schemes. Each member has
 * an explicit number, so reordering the members keeps their values.
 */
using System;

namespace WeldaLio.Bo
{
    public enum RequestType
    {
        /// <summary>
        /// None is 0, so a RequestType field left unset reads as None. All comes after the last
        /// real request kind.
        /// </summary>
        None = 0,
        Activation = 1,
        Registration = 2,
        Renewal = 3,
        LicenseValidation = 4,
        UnbindHardware = 5,
        GetRemoteServices = 6,
        CheckUpdates = 7,
        SubscribeForNews = 8,
        UnbindManyHardware = 9,
        All = 10
    }

    [Serializable]
    public enum PlatformType
    {
        WindowsDesktop = 0,
        WindowsU3 = 1,
        LinuxDesktop = 2,
        LinuxU3 = 3,
        MacDesktop = 4,
        MacU3 = 5,
        WindowsPhone = 6,
        Android = 7,
        iOS = 8,
        WindowsUser = 9,
        LinuxUser = 10,
        MacUser = 11
    }

    public enum ProtectionScheme
    {
        Online = 0,
        SemiOnline = 1,
        Offline = 2
    }
}

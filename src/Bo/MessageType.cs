/*
 * Numbers the message kinds so that each request is even and its response is the next odd number,
 * for example RenewalRequest 4 and RenewalResponse 5.
 */
namespace WeldaLio.Bo
{
    public enum MessageType
    {
        ActivationRequest = 0,
        ActivationResponse = 1,
        RegistrationRequest = 2,
        RegistrationResponse = 3,
        RenewalRequest = 4,
        RenewalResponse = 5,
        LicenseValidationRequest = 6,
        LicenseValidationResponse = 7,
        UnbindHardwareRequest = 8,
        UnbindHardwareResponse = 9,
        GetRemoteServicesRequest = 10,
        GetRemoteServicesResponse = 11,
        CheckUpdatesRequest = 12,
        CheckUpdatesResponse = 13,
        SubscribeForNewsRequest = 14,
        SubscribeForNewsResponse = 15
    }
}

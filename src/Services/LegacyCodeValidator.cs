namespace WeldaLio.Services
{
    /// <summary>
    /// Codes of the offline scheme: of suitable length, and the text after the last dash is the
    /// checksum of the text before it.
    /// </summary>
    public static class LegacyCodeValidator
    {
        public static bool VerifyLicenseCode(string licenseCode)
        {
            return OrderCodeValidation.IsOrderCodeSuitable(licenseCode) && OrderCodeValidation.IsOrderCodeString(licenseCode);
        }

        public static bool VerifyRenewalCode(string renewalCode)
        {
            return VerifyLicenseCode(renewalCode);
        }
    }
}

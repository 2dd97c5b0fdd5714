namespace WeldaLio.Bo.PluginsXml
{
    /// <summary>
    /// When the popups show and how they close; unset types leave the popups to their defaults.
    /// </summary>
    public class PopupsSettingsV2
    {
        public ShowActivationPopupType? ShowActivationType { get; set; }
        public ShowRegistrationPopupType? ShowRegistrationType { get; set; }
        public int? ShowRegistrationTypeValue { get; set; }
        public PopupCloseBehavior HowToClose { get; set; }
        public bool UseTopMostFlag { get; set; }
        public Purchases Purchases { get; set; }
    }

    /// <summary>
    /// The purchase links the popups open.
    /// </summary>
    public class Purchases
    {
        public string Licenses { get; set; }
        public string Renewals { get; set; }
        public string OfflineLicenses { get; set; }
        public string OfflineRenewals { get; set; }
    }
}

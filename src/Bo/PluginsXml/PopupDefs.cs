/*
 * Options for plugin popup windows: what closing does, how support is reached, and when activation
 * or registration popups appear.
 */
namespace WeldaLio.Bo.PluginsXml
{
    public enum PopupCloseBehavior
    {
        CloseWindow = 0,
        CloseSoftware = 1
    }

    public enum PopupSupportType
    {
        Email = 0,
        WebPage = 1
    }

    public enum ShowActivationPopupType
    {
        DoNotShow = 0,
        ShowOnLaunch = 1
    }

    public enum ShowRegistrationPopupType
    {
        DoNotShow = 0,
        ShowOnEachDayX = 1,
        ShowOnEachLaunchX = 2,
        ShowWhenTrialIsFinished = 3
    }
}

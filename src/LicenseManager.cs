/*
 * Manages the product's trial and license lifecycle. It loads the protected project settings,
 * restores the saved trial activation and registration from local encrypted stores, and calls
 * remote clients to activate, register, renew, validate, unbind, subscribe to news and check for
 * updates. Initialize must run first, because nearly every public method blocks in
 * WaitForInitialization until that method sets its flag. StartRegistrationCheck hands
 * RunRegistrationCheck to a ThreadGuard; that routine syncs the registration, shows the launch
 * popups, validates the license and then sets the busy flag. The Create*Request and *FromFile
 * methods do the same exchanges through certificate files instead of live calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Bo.PluginsXml;
using WeldaLio.Constants;
using WeldaLio.Forms;
using WeldaLio.Services;

/// <summary>
/// Central state holder shared by the popup windows, which receive this instance in ShowPopup, and
/// by the console command path; its three main fields are read by almost every query method below.
/// </summary>
sealed class LicenseManager
{
    /// <summary>
    /// Cached proxy settings, loaded lazily by GetProxySettings and replaced by SetProxySettings;
    /// every remote client is built with them.
    /// </summary>
    ProxySettings _userProxySettings;
    /// <summary>
    /// Trial activation state: restored from the trial store, set by ActivateTrial or
    /// ActivateFromFile, and cleared by DeactivateTrial; null means no trial is active.
    /// </summary>
    LocalActivation _activation;
    /// <summary>
    /// License registration state: restored from the registration store, set by registration,
    /// synchronization and file responses, and cleared by DeregisterLicense; null means
    /// unregistered.
    /// </summary>
    LocalRegistration _registration;
    /// <summary>
    /// Shows error messages to the user; built in Initialize, where the activation popup setting
    /// can make it hide popups.
    /// </summary>
    MessageDisplay _displayPluginError;
    /// <summary>
    /// Project protection settings from ProjectLoader; product name, keys, platform type, version,
    /// trial and popup settings all come from here.
    /// </summary>
    ProjectOptionsManualProtection _productProtection;
    /// <summary>
    /// Set once RunRegistrationCheck finishes or exits; once true, StartRegistrationCheck will not
    /// start the check again.
    /// </summary>
    bool _busy;
    /// <summary>
    /// Gate for WaitForInitialization; it is set only at the very end of Initialize, after local
    /// state has loaded.
    /// </summary>
    bool _initialized;

    /// <summary>
    /// Guards the host check so StartHostCheck hands it to ThreadGuard at most once while the guard
    /// reports itself locked.
    /// </summary>
    readonly ThreadGuard _productsLocker = new ThreadGuard();
    /// <summary>
    /// Guards the registration check started by StartRegistrationCheck; SetBusy also locks on this
    /// object when it writes the busy flag.
    /// </summary>
    readonly ThreadGuard _almelixLocker = new ThreadGuard();

    public LicenseManager()
    {
    }

    private bool IsInitialized()
    {
        return _initialized;
    }

    private void SetInitialized(bool value)
    {
        _initialized = value;
    }

    public bool IsBusy()
    {
        return _busy;
    }

    public void SetBusy(bool value)
    {
        lock (_almelixLocker)
        {
            _busy = value;
        }
    }

    public PopupsSettingsV2 GetPopupsSettings()
    {
        return _productProtection.PopupsSettingsV2;
    }

    public Guid GetProjectId()
    {
        return _productProtection.ProjectId;
    }

    /// <summary>
    /// Brings the manager into a usable state: starts the host check, loads the project settings,
    /// builds the message display, restores the local trial and registration state, and only then
    /// marks itself initialized so waiting callers see complete state. A repeat call returns at
    /// once.
    /// </summary>
    public void Initialize()
    {
        if (IsInitialized())
            return;
        // The host check is started before the project load, so it does not depend on the
        // settings.
        StartHostCheck();
        try
        {
            // A load failure is swallowed here, so _productProtection keeps whatever value it had
            // before the call.
            _productProtection = ProjectLoader.Load();
        }
        catch (Exception)
        {
        }
        var activationType = _productProtection.PopupsSettingsV2.ShowActivationType;
        // Popups are hidden only when the activation type is explicitly DoNotShow; an unset value
        // counts as showing them.
        var hidePopups = activationType.HasValue && activationType.Value == ShowActivationPopupType.DoNotShow;
        _displayPluginError = new MessageDisplay(_productProtection.ProductName, _productProtection.PopupsSettingsV2.HowToClose, hidePopups);
        LoadLocalState();
        // Setting the flag last is what releases threads blocked in WaitForInitialization; moving
        // it earlier would let them read _activation or _registration before LoadLocalState fills
        // them.
        SetInitialized(true);
    }

    /// <summary>
    /// Starts the host check through _productsLocker unless the guard already reports itself
    /// locked, so repeated Initialize calls do not start it twice.
    /// </summary>
    private void StartHostCheck()
    {
        if (_productsLocker.IsLocked())
            return;
        _productsLocker.Lock(new ThreadStart(CheckHost));
    }

    /// <summary>
    /// Ends the whole process with exit code 0 when LicenseChecker rejects the current host name;
    /// nothing is shown to the user.
    /// </summary>
    private void CheckHost()
    {
        if (!LicenseChecker.IsAllowed(HostInfo.GetHostName()))
            Environment.Exit(0);
    }

    /// <summary>
    /// Body of the registration check started by StartRegistrationCheck. The order matters: console
    /// commands and the virtual machine block can end the process before any network call, the sync
    /// result is applied before the popups decide what to show, and validation runs last. Every
    /// path sets the busy flag before leaving.
    /// </summary>
    private void RunRegistrationCheck()
    {
        WaitForInitialization();
        // A handled console command ends the process after printing its result, so a command-line
        // run never reaches the popups.
        if (ProcessConsoleCommands())
        {
            SetBusy(true);
            Environment.Exit(0);
            return;
        }
        // The virtual machine probe runs only when the project settings enable that blocking; a
        // match ends the process.
        if (_productProtection.ProtectionBlockings.InsideVirtualMachineDetected && IsRunningInVirtualMachine())
        {
            SetBusy(true);
            Environment.Exit(0);
            return;
        }
        // Synchronizes the registration with the remote service; each of its results, when
        // present, replaces _registration.
        var registrationSync = new RegistrationSync(_productProtection, GetProxySettings());
        registrationSync.Synchronize();
        LocalRegistration registration;
        if (registrationSync.TryGetRegistration(out registration))
            _registration = registration;
        // Checked after TryGetRegistration, so an updated registration wins over the plain one
        // when both are returned.
        if (registrationSync.TryGetUpdatedRegistration(out registration))
            _registration = registration;
        // The trial popup goes first; its own checks skip it when a trial or license already
        // exists.
        ShowTrialActivationOnLaunch();
        ShowRegistrationOnLaunch();
        // Only a licensed state is revalidated; its result code is not used here, but
        // ValidateLicense may replace LicenseInfo.
        if (IsLicensed())
            ValidateLicense();
        SetBusy(true);
    }

    /// <summary>
    /// Returns the cached proxy settings, or on first use reads them from the proxy settings file
    /// in the platform's data folder and caches the result for later calls.
    /// </summary>
    public ProxySettings GetProxySettings()
    {
        if (_userProxySettings != null)
            return _userProxySettings;

        var proxySettingsPath = Path.Combine(PathResolver.GetDataFolder(_productProtection.PlatformType), AppDataPaths.GetProxySettingsFileName());
        var proxySettingsStore = new ProxySettingsStore();
        _userProxySettings = proxySettingsStore.Load(proxySettingsPath);
        return _userProxySettings;
    }

    /// <summary>
    /// Restores saved state from the local encrypted stores using the project's AES key and the
    /// platform bindings. It creates the base local state store if it is missing, loads the trial
    /// only when the trial is enabled, and counts this launch for launch-limited trials. Returns
    /// early when the project failed to load.
    /// </summary>
    void LoadLocalState()
    {
        if (_productProtection == null)
            return;
        SymmetricKey key = KeyProvider.CreateKey(_productProtection.AesEncryptionKey);
        var localState = new LocalStateStore(_productProtection.PlatformType, _productProtection.Version);
        // A fresh store is seeded with the key and a services key derived from the project's
        // remote services settings.
        if (!localState.Exists())
            localState.Create(key, KeyProvider.GetServicesKey(_productProtection.RemoteServices));

        var platformBinder = new PlatformBinder();
        // The platform bindings are passed to the trial and registration loads below.
        PlatformBindings bindings = platformBinder.GetBindings(_productProtection.PlatformType);

        if (_productProtection.TrialPeriod.Enabled)
        {
            var trialStore = new TrialStore(_productProtection.PlatformType, _productProtection.Version);
            // The short-circuit order means the launch count is bumped only when the file exists,
            // loads, and uses a launch limit; a failed load leaves _activation as TryLoad set it.
            if (trialStore.Exists() && trialStore.TryLoad(key, bindings, out _activation) && _activation.UseLaunchesLimit)
            {
                // Each launch adds one here and persists the count both through LaunchCounter and
                // the trial store, so GetLaunchesLeft sees this launch already counted.
                _activation.Launches += 1;
                LaunchCounter.Update(_productProtection.Version, _activation.Launches);
                trialStore.Save(key, _activation);
            }
        }

        // The registration is loaded whether or not a trial is enabled; a failed TryLoad leaves
        // _registration as TryLoad set it.
        var registrationStore = new RegistrationStore(_productProtection.PlatformType, _productProtection.Version);
        if (registrationStore.Exists())
            registrationStore.TryLoad(key, bindings, out _registration);
    }

    /// <summary>
    /// Starts RunRegistrationCheck through _almelixLocker; it does nothing while that guard reports
    /// itself locked or after a finished check has set the busy flag, so the launch flow runs at
    /// most once.
    /// </summary>
    public void StartRegistrationCheck()
    {
        if (_almelixLocker.IsLocked())
            return;
        if (IsBusy())
            return;
        _almelixLocker.Lock(new ThreadStart(RunRegistrationCheck));
    }

    private bool IsRunningInVirtualMachine()
    {
        using (var detector = new VirtualMachineDetector())
        {
            detector.Detect();
            return detector.IsVirtualMachine();
        }
    }

    /// <summary>
    /// Prints the message through a format string taken from LiteralTable.
    /// </summary>
    private void WriteConsoleError(string message)
    {
        Console.WriteLine(LiteralTable.Get(-1609909636), message);
    }

    /// <summary>
    /// Handles a command-line command, if ActivationChecker finds one, and reports whether it did.
    /// Commands are tried in a fixed order: activate trial, register, renew, then watermark. Each
    /// handled command prints its outcome and returns true; without a command, or with an unknown
    /// one, it returns false.
    /// </summary>
    private bool ProcessConsoleCommands()
    {
        var activationChecker = new ActivationChecker();
        if (!activationChecker.HasCommand())
            return false;

        // The console is attached only after a command is found, so a normal launch skips it.
        ConsoleController.Attach(-1);

        if (activationChecker.IsActivateTrialCommand())
        {
            var activationCode = ActivateTrial();
            if (activationCode == ClientActivationResponseCode.Ok)
                Console.WriteLine(LiteralTable.Get(-1609909649));
            else
                WriteConsoleError(activationCode.ToString());
            return true;
        }

        string licenseCode;
        // The register command carries the license code as an out value.
        if (activationChecker.IsRegisterCommand(out licenseCode))
        {
            var registrationCode = RegisterLicense(licenseCode);
            if (registrationCode == ClientRegistrationResponseCode.Ok)
                Console.WriteLine(LiteralTable.Get(-1609909674));
            else
                WriteConsoleError(registrationCode.ToString());
            return true;
        }

        string renewalCode;
        // The renew command supplies both the renewal code and the license code, reusing the
        // licenseCode variable.
        if (activationChecker.IsRenewCommand(out renewalCode, out licenseCode))
        {
            var renewalResponse = RenewLicense(renewalCode, licenseCode);
            if (renewalResponse == ClientRenewalResponseCode.Ok)
                Console.WriteLine(LiteralTable.Get(-1609909701));
            else
                WriteConsoleError(renewalResponse.ToString());
            return true;
        }

        if (activationChecker.IsWatermarkCommand())
        {
            Console.WriteLine(_productProtection.Watermark);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Polls every 100 ms until Initialize sets the flag; if Initialize never completes, the caller
    /// waits indefinitely.
    /// </summary>
    private void WaitForInitialization()
    {
        while (!IsInitialized())
            Thread.Sleep(100);
    }

    /// <summary>
    /// Converts the whole allowed trial window, from AllowedStartDate to AllowedEndDate, into the
    /// requested unit; the current time is not used. For example, a 14-day window is 20160 minutes,
    /// which is 14 in Days and 2 in Weeks. Returns -1 with no active trial or once licensed.
    /// </summary>
    public int GetTrialRemaining(Dimension dimension)
    {
        WaitForInitialization();
        if (!IsActivated())
            return -1;
        if (IsLicensed())
            return -1;
        long minutes = (long)(_activation.AllowedEndDate - _activation.AllowedStartDate).TotalMinutes;
        return (int)ConvertMinutes(minutes, dimension);
    }

    /// <summary>
    /// Time left from now until AllowedEndDate in the requested unit; after the end date the
    /// minutes are negative, so the result is zero or negative. Returns -1 with no active trial or
    /// when licensed.
    /// </summary>
    public int GetTrialRemainingUntilEnd(Dimension dimension)
    {
        WaitForInitialization();
        if (!IsActivated())
            return -1;
        if (IsLicensed())
            return -1;
        long minutes = (long)(_activation.AllowedEndDate - DateTime.UtcNow).TotalMinutes;
        return (int)ConvertMinutes(minutes, dimension);
    }

    public bool IsTrialEnabled()
    {
        WaitForInitialization();
        return _productProtection.TrialPeriod.Enabled;
    }

    public int GetTrialDaysRemaining()
    {
        WaitForInitialization();
        return GetTrialRemaining(Dimension.Days);
    }

    public int GetTrialDaysRemainingUntilEnd()
    {
        WaitForInitialization();
        return GetTrialRemainingUntilEnd(Dimension.Days);
    }

    /// <summary>
    /// Returns -1 whenever the limit does not apply: no active trial, no launch limit, or a license
    /// present.
    /// </summary>
    public int GetLaunchesMax()
    {
        WaitForInitialization();
        if (!IsActivated())
            return -1;
        if (!_activation.UseLaunchesLimit)
            return -1;
        if (IsLicensed())
            return -1;
        return _activation.LaunchesMax;
    }

    public bool UsesLaunchesLimit()
    {
        WaitForInitialization();
        if (!IsActivated())
            return false;
        return _activation.UseLaunchesLimit;
    }

    /// <summary>
    /// The current launch has already been counted in LoadLocalState, so one is subtracted back
    /// out. For example, LaunchesMax 10 with Launches 3 gives 10 - 2 = 8. Returns -1 when no limit
    /// applies.
    /// </summary>
    public int GetLaunchesLeft()
    {
        WaitForInitialization();
        if (!IsActivated())
            return -1;
        if (!_activation.UseLaunchesLimit)
            return -1;
        if (IsLicensed())
            return -1;
        return _activation.LaunchesMax - (_activation.Launches - 1);
    }

    /// <summary>
    /// Returns the configured trial length in minutes, or 0 when the trial is disabled.
    /// </summary>
    public long GetTrialMinutes()
    {
        WaitForInitialization();
        if (!_productProtection.TrialPeriod.Enabled)
            return 0L;
        return _productProtection.TrialPeriod.TrialMinutes;
    }

    /// <summary>
    /// Reports a trial as expired when none is active, when a launch limit is used and no launches
    /// are left, or when AllowedEndDate is at or before the current UTC time.
    /// </summary>
    public bool IsTrialExpired()
    {
        WaitForInitialization();
        if (!IsActivated())
            return true;
        // GetLaunchesLeft returns -1 when licensed, so with a license this check also counts as
        // expired.
        if (_activation.UseLaunchesLimit && GetLaunchesLeft() <= 0)
            return true;
        long minutesLeft = (long)(_activation.AllowedEndDate - DateTime.UtcNow).TotalMinutes;
        if (minutesLeft <= 0L)
            return true;
        return false;
    }

    /// <summary>
    /// Integer division truncates toward zero at each step; for example, 4320 minutes gives 72
    /// hours and 3 days but 0 weeks. Months are fixed 30-day blocks, and an unknown unit gives 0.
    /// </summary>
    private long ConvertMinutes(long minutes, Dimension dimension)
    {
        switch (dimension)
        {
            case Dimension.Minutes:
                return minutes;
            case Dimension.Hours:
                return minutes / 60L;
            case Dimension.Days:
                return minutes / 60L / 24L;
            case Dimension.Weeks:
                return minutes / 60L / 24L / 7L;
            case Dimension.Months:
                return minutes / 60L / 24L / 30L;
            default:
                return 0L;
        }
    }

    /// <summary>
    /// Counts as licensed only with a registration that has LicenseInfo and one of four response
    /// codes. Expired, support-expired and blocked licenses still count as licensed, which
    /// IsLicenseBlocked and the launch popup rules rely on.
    /// </summary>
    public bool IsLicensed()
    {
        WaitForInitialization();
        if (_registration == null)
            return false;
        if (_registration.LicenseInfo == null)
            return false;
        if (_registration.ClientResponseCode == ClientRegistrationResponseCode.Ok
            || _registration.ClientResponseCode == ClientRegistrationResponseCode.LicenseIsExpired
            || _registration.ClientResponseCode == ClientRegistrationResponseCode.SupportIsExpired
            || _registration.ClientResponseCode == ClientRegistrationResponseCode.LicenseIsBlocked)
            return true;
        return false;
    }

    /// <summary>
    /// A trial counts as activated when its code is Ok or TrialIsExpired, so an expired trial still
    /// returns true here and IsTrialExpired decides expiry.
    /// </summary>
    public bool IsActivated()
    {
        WaitForInitialization();
        if (_activation == null)
            return false;
        if (_activation.ClientResponseCode != ClientActivationResponseCode.Ok && _activation.ClientResponseCode != ClientActivationResponseCode.TrialIsExpired)
            return false;
        return true;
    }

    /// <summary>
    /// Depends on IsLicensed accepting the LicenseIsBlocked code; without that, this method could
    /// not return true.
    /// </summary>
    public bool IsLicenseBlocked()
    {
        WaitForInitialization();
        if (!IsLicensed())
            return false;
        if (_registration.ClientResponseCode == ClientRegistrationResponseCode.LicenseIsBlocked)
            return true;
        return false;
    }

    /// <summary>
    /// True once the license expiry date is reached or the server marked the license expired.
    /// Licenses without an expiry date return false. The day count is truncated, so 0.5 days left
    /// already gives 0 and counts as expiring.
    /// </summary>
    public bool IsLicenseExpiring()
    {
        WaitForInitialization();
        if (_registration == null)
            return false;
        if (_registration.LicenseInfo == null)
            return false;
        if (!_registration.LicenseInfo.LicenseExpiresOnDate.HasValue)
            return false;
        if (GetLicenseDaysLeft() <= 0)
            return true;
        if (_registration.ClientResponseCode == ClientRegistrationResponseCode.LicenseIsExpired)
            return true;
        return false;
    }

    /// <summary>
    /// Same rule as IsLicenseExpiring, applied to the support expiry date and the SupportIsExpired
    /// code.
    /// </summary>
    public bool IsSupportExpiring()
    {
        WaitForInitialization();
        if (_registration == null)
            return false;
        if (_registration.LicenseInfo == null)
            return false;
        if (!_registration.LicenseInfo.SupportExpiresOnDate.HasValue)
            return false;
        if (GetSupportDaysLeft() <= 0)
            return true;
        if (_registration.ClientResponseCode == ClientRegistrationResponseCode.SupportIsExpired)
            return true;
        return false;
    }

    public bool HasTrialPeriod()
    {
        WaitForInitialization();
        return _productProtection.TrialPeriod.Enabled;
    }

    /// <summary>
    /// Activates the trial online. Returns NotRequired without a trial and AlreadyActivated when
    /// one is active. A null reply or a non-Ok code is shown to the user, and the failed reply
    /// still replaces _activation.
    /// </summary>
    public ClientActivationResponseCode ActivateTrial()
    {
        WaitForInitialization();
        if (!HasTrialPeriod())
            return ClientActivationResponseCode.NotRequired;
        if (IsActivated())
            return ClientActivationResponseCode.AlreadyActivated;
        var activationClient = new ActivationClient(_productProtection, GetProxySettings());
        _activation = activationClient.Activate();
        if (_activation == null)
        {
            _displayPluginError.Show(LiteralTable.Get(-1609909721));
            return ClientActivationResponseCode.CannotActivate;
        }
        if (_activation.ClientResponseCode != ClientActivationResponseCode.Ok)
        {
            _displayPluginError.Show(_activation.Message);
            return _activation.ClientResponseCode;
        }
        return ClientActivationResponseCode.Ok;
    }

    /// <summary>
    /// Online and semi-online projects check the code with OrderCodeValidation; every other scheme
    /// uses the legacy validator.
    /// </summary>
    private bool VerifyLicenseCode(ProtectionScheme scheme, string licenseCode)
    {
        if (scheme == ProtectionScheme.Online || scheme == ProtectionScheme.SemiOnline)
            return OrderCodeValidation.VerifyCode(licenseCode);
        return LegacyCodeValidator.VerifyLicenseCode(licenseCode);
    }

    private bool VerifyRenewalCode(ProtectionScheme scheme, string renewalCode)
    {
        if (scheme == ProtectionScheme.Online || scheme == ProtectionScheme.SemiOnline)
            return OrderCodeValidation.VerifyCode(renewalCode);
        return LegacyCodeValidator.VerifyRenewalCode(renewalCode);
    }

    /// <summary>
    /// Registers the license online. When the server reports the computer limit with unbinding
    /// allowed, the user picks platforms to free, they are unbound, and registration is retried
    /// once. A successful code is saved to project storage so GetStoredLicenseCode can return it
    /// later.
    /// </summary>
    public ClientRegistrationResponseCode RegisterLicense(string licenseCode)
    {
        WaitForInitialization();
        var registrationClient = new RegistrationClient(_displayPluginError);
        ClientRegistrationResponseCode responseCode = registrationClient.Register(_productProtection, GetProxySettings(), licenseCode, out _registration);
        // The first Register call has already set _registration, whose AssignedPlatformsBindings
        // fill the selection form.
        if (responseCode == ClientRegistrationResponseCode.ComputersLimitUnbindAllowed)
        {
            PlatformBindings[] platformsToUnbind = null;
            using (var form = new FormAssignedPlatforms(_registration.AssignedPlatformsBindings, GetPopupsSettings().UseTopMostFlag))
            {
                // Closing the form without OK keeps the original limit response code and does no
                // unbinding.
                if (form.ShowDialog() != DialogResult.OK)
                    return responseCode;
                platformsToUnbind = form.GetPlatformsToUnbind();
            }
            var unbindClient = new UnbindClient(_productProtection, GetProxySettings());
            LocalUnbindManyHardware unbindResult = unbindClient.Unbind(licenseCode, platformsToUnbind);
            if (unbindResult == null)
            {
                _displayPluginError.Show(LiteralTable.Get(-1609909760));
                return responseCode;
            }
            LocalUnbindHardwareResult failedResult;
            // Any single result with CannotDeregister or WrongRequest aborts the retry; the first
            // match's message is shown.
            if (FindUnbindResult(unbindResult.UnbindResults, ClientDeregisterSoftwareResponseCode.CannotDeregister, out failedResult)
                || FindUnbindResult(unbindResult.UnbindResults, ClientDeregisterSoftwareResponseCode.WrongRequest, out failedResult))
            {
                _displayPluginError.Show(failedResult.Message);
                return responseCode;
            }
            // The second attempt's code becomes the method result, whatever it is.
            responseCode = registrationClient.Register(_productProtection, GetProxySettings(), licenseCode, out _registration);
        }
        if (responseCode == ClientRegistrationResponseCode.Ok)
            ProjectStorage.SaveLicenseCode(_productProtection.ProjectId, licenseCode);
        return responseCode;
    }

    /// <summary>
    /// Removes the local trial file and clears _activation; it makes no remote call. Returns
    /// NotActivated when no file exists and CannotDeactivate when the delete fails.
    /// </summary>
    public ClientDeactivateSoftwareResponseCode DeactivateTrial()
    {
        WaitForInitialization();
        var trialStore = new TrialStore(_productProtection.PlatformType, _productProtection.Version);
        if (!trialStore.Exists())
            return ClientDeactivateSoftwareResponseCode.NotActivated;
        if (!trialStore.Delete())
            return ClientDeactivateSoftwareResponseCode.CannotDeactivate;
        _activation = null;
        return ClientDeactivateSoftwareResponseCode.Ok;
    }

    /// <summary>
    /// Unbinds this computer's registration on the server, then deletes the local registration and
    /// deregistration stores and clears _registration. Local files stay untouched when the remote
    /// unbind fails.
    /// </summary>
    public ClientDeregisterSoftwareResponseCode DeregisterLicense()
    {
        WaitForInitialization();
        SymmetricKey key = KeyProvider.CreateKey(_productProtection.AesEncryptionKey);
        var registrationStore = new RegistrationStore(_productProtection.PlatformType, _productProtection.Version);
        if (!registrationStore.Exists())
            return ClientDeregisterSoftwareResponseCode.LicenseNotFound;
        LocalRegistration registration;
        // The registration is reloaded from disk with null bindings rather than read from
        // _registration.
        if (!registrationStore.TryLoad(key, null, out registration))
            return ClientDeregisterSoftwareResponseCode.LicenseNotFound;
        if (registration.LicenseInfo == null)
            return ClientDeregisterSoftwareResponseCode.LicenseNotFound;

        var unbindClient = new UnbindClient(_productProtection, GetProxySettings());
        // Only the current platform binding is sent, so other computers on the same license stay
        // bound.
        var bindings = new PlatformBindings[1];
        bindings[0] = registration.CurrentBindings;
        LocalUnbindManyHardware unbindResult = unbindClient.Unbind(registration.LicenseInfo.LicenseCode, bindings);
        if (unbindResult == null)
        {
            _displayPluginError.Show(LiteralTable.Get(-1609909760));
            return ClientDeregisterSoftwareResponseCode.CannotDeregister;
        }
        LocalUnbindHardwareResult failedResult;
        if (FindUnbindResult(unbindResult.UnbindResults, ClientDeregisterSoftwareResponseCode.CannotDeregister, out failedResult)
            || FindUnbindResult(unbindResult.UnbindResults, ClientDeregisterSoftwareResponseCode.WrongRequest, out failedResult))
        {
            _displayPluginError.Show(failedResult.Message);
            return failedResult.ResponseCode;
        }
        registrationStore.Delete();
        var deregistrationStore = new DeregistrationStore(_productProtection.PlatformType, _productProtection.Version);
        deregistrationStore.Delete();
        _registration = null;
        return ClientDeregisterSoftwareResponseCode.Ok;
    }

    /// <summary>
    /// Returns the first result carrying the given code, or false with found set to null when none
    /// matches.
    /// </summary>
    private static bool FindUnbindResult(IEnumerable<LocalUnbindHardwareResult> results, ClientDeregisterSoftwareResponseCode responseCode, out LocalUnbindHardwareResult found)
    {
        found = null;
        foreach (LocalUnbindHardwareResult result in results)
        {
            if (result.ResponseCode == responseCode)
            {
                found = result;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Renews online after checking both codes locally. The renewal code is checked first, so with
    /// both wrong only the renewal error is shown. On success the new LicenseInfo replaces the
    /// current one and the registration is re-saved with the project key.
    /// </summary>
    public ClientRenewalResponseCode RenewLicense(string renewalCode, string licenseCode)
    {
        WaitForInitialization();
        if (!VerifyRenewalCode(_productProtection.ProtectionScheme, renewalCode))
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923105));
            return ClientRenewalResponseCode.WrongRenewalCode;
        }
        if (!VerifyLicenseCode(_productProtection.ProtectionScheme, licenseCode))
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923130));
            return ClientRenewalResponseCode.WrongLicenseCode;
        }
        var renewalClient = new RenewalClient(_productProtection, GetProxySettings());
        LocalRenewal renewal = renewalClient.Renew(renewalCode, licenseCode);
        if (renewal == null)
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923159));
            return ClientRenewalResponseCode.CannotRenew;
        }
        if (renewal.ClientResponseCode != ClientRenewalResponseCode.Ok)
        {
            // Falls back to the response code's name when the server sent no message.
            _displayPluginError.Show(string.IsNullOrEmpty(renewal.Message) ? renewal.ClientResponseCode.ToString() : renewal.Message);
            return renewal.ClientResponseCode;
        }
        _registration.LicenseInfo = renewal.LicenseInfo;
        var registrationStore = new RegistrationStore(_productProtection.PlatformType, _productProtection.Version);
        SymmetricKey key = KeyProvider.CreateKey(_productProtection.AesEncryptionKey);
        registrationStore.Save(key, _registration);
        return ClientRenewalResponseCode.Ok;
    }

    /// <summary>
    /// Validates the address locally before any network call; bad addresses and failed replies are
    /// shown through the message display.
    /// </summary>
    public ClientSubscribeForNewsResponseCode SubscribeForNews(string email)
    {
        WaitForInitialization();
        if (!TextValidation.IsEmailValid(email))
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923208));
            return ClientSubscribeForNewsResponseCode.WrongEmail;
        }
        var subscriptionClient = new NewsSubscriptionClient(_productProtection, GetProxySettings());
        LocalSubscribeForNews subscription = subscriptionClient.Subscribe(email);
        if (subscription == null)
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923235));
            return ClientSubscribeForNewsResponseCode.CannotSubscribe;
        }
        if (subscription.ClientResponseCode != ClientSubscribeForNewsResponseCode.Ok)
        {
            _displayPluginError.Show(subscription.Message);
            return subscription.ClientResponseCode;
        }
        return ClientSubscribeForNewsResponseCode.Ok;
    }

    /// <summary>
    /// Revalidates the license with the server unless a cached validation is still fresh. For
    /// example, with 7 validation days and a validation saved 3 days ago, it returns
    /// AlreadyValidated; with 0 days, it contacts the server every time. A successful reply is
    /// saved and replaces LicenseInfo.
    /// </summary>
    private ClientLicenseValidationResponseCode ValidateLicense()
    {
        if (!IsLicensed())
            return ClientLicenseValidationResponseCode.LicenseIsNotAvailable;
        if (_registration.LicenseInfo == null)
            return ClientLicenseValidationResponseCode.WrongRequest;
        if (!_registration.LicenseInfo.UseLicenseValidation)
            return ClientLicenseValidationResponseCode.FeatureIsDisabled;

        SymmetricKey key = KeyProvider.CreateKey(_productProtection.AesEncryptionKey);
        var validationStore = new ValidationStore(_productProtection.PlatformType, _productProtection.Version);
        LocalLicenseValidation validation;
        if (validationStore.Exists())
        {
            validationStore.TryLoad(key, out validation);
            // A cache that fails to load leaves validation null and falls through to the remote
            // call.
            if (validation != null && _registration.LicenseInfo.LicenseValidationDays > 0)
            {
                int validationDays = _registration.LicenseInfo.LicenseValidationDays;
                if (validation.Date.AddDays(validationDays) > DateTime.UtcNow)
                    return ClientLicenseValidationResponseCode.AlreadyValidated;
            }
        }
        var validationClient = new ValidationClient(_productProtection, GetProxySettings());
        validation = validationClient.Validate(_registration.LicenseInfo.LicenseCode);
        if (validation == null)
            return ClientLicenseValidationResponseCode.CannotValidate;
        // The reply is stored before its code is checked, so a non-Ok result is cached and its
        // LicenseInfo still applied.
        validationStore.Save(key, validation);
        _registration.LicenseInfo = validation.LicenseInfo;
        return validation.ClientResponseCode;
    }

    public int GetLicenseTypeId()
    {
        WaitForInitialization();
        if (!IsLicensed())
            return -1;
        if (_registration.LicenseInfo == null)
            return -1;
        if (_registration.LicenseInfo.LicenseType == null)
            return -1;
        return _registration.LicenseInfo.LicenseType.TypeId;
    }

    /// <summary>
    /// Reads the license code saved by RegisterLicense or CreateRegistrationRequest; returns an
    /// empty string when none is stored.
    /// </summary>
    public string GetStoredLicenseCode()
    {
        WaitForInitialization();
        string licenseCode;
        if (ProjectStorage.TryGetLicenseCode(_productProtection.ProjectId, out licenseCode))
            return licenseCode;
        return string.Empty;
    }

    public DateTime GetOrderDate()
    {
        WaitForInitialization();
        if (_registration == null)
            return DateTime.MinValue;
        if (_registration.OrderInfo == null)
            return DateTime.MinValue;
        return _registration.OrderInfo.OrderDate;
    }

    public DateTime GetActivationStartDate()
    {
        WaitForInitialization();
        if (!IsActivated())
            return DateTime.MinValue;
        return _activation.AllowedStartDate;
    }

    public DateTime GetRegistrationDate()
    {
        WaitForInitialization();
        if (_registration == null)
            return DateTime.MinValue;
        return _registration.Date;
    }

    public DateTime GetFirstRegistrationDate()
    {
        WaitForInitialization();
        if (_registration == null)
            return DateTime.MinValue;
        if (_registration.LicenseInfo == null)
            return DateTime.MinValue;
        return _registration.LicenseInfo.FirstRegistrationDate;
    }

    public DateTime GetLicenseExpiryDate()
    {
        WaitForInitialization();
        if (_registration == null)
            return DateTime.MinValue;
        if (_registration.LicenseInfo == null)
            return DateTime.MinValue;
        if (!_registration.LicenseInfo.LicenseExpiresOnDate.HasValue)
            return DateTime.MinValue;
        return _registration.LicenseInfo.LicenseExpiresOnDate.Value;
    }

    public DateTime GetProjectDate()
    {
        WaitForInitialization();
        return _productProtection.Date;
    }

    public DateTime GetSupportExpiryDate()
    {
        WaitForInitialization();
        if (_registration == null)
            return DateTime.MinValue;
        if (_registration.LicenseInfo == null)
            return DateTime.MinValue;
        if (!_registration.LicenseInfo.SupportExpiresOnDate.HasValue)
            return DateTime.MinValue;
        return _registration.LicenseInfo.SupportExpiresOnDate.Value;
    }

    public string GetSupportVersion()
    {
        WaitForInitialization();
        if (_registration == null)
            return string.Empty;
        if (_registration.LicenseInfo == null || _registration.LicenseInfo.SupportExpiresByProductVersionExpiresOn == null)
            return string.Empty;
        return _registration.LicenseInfo.SupportExpiresByProductVersionExpiresOn.Version;
    }

    public string GetPublicProductVersion()
    {
        WaitForInitialization();
        if (_productProtection.PublicProductVersion == null)
            return string.Empty;
        return _productProtection.PublicProductVersion.Version;
    }

    public string GetCustomerName()
    {
        WaitForInitialization();
        if (_registration == null)
            return string.Empty;
        if (_registration.OrderInfo == null)
            return string.Empty;
        return _registration.OrderInfo.CustomerName;
    }

    public string GetCustomerEmail()
    {
        WaitForInitialization();
        if (_registration == null)
            return string.Empty;
        if (_registration.OrderInfo == null)
            return string.Empty;
        return _registration.OrderInfo.CustomerEmail;
    }

    /// <summary>
    /// Whole days from first registration to license expiry, truncated; -1 when there is no
    /// registration, LicenseInfo or expiry date.
    /// </summary>
    public int GetLicenseDaysTotal()
    {
        WaitForInitialization();
        if (_registration == null)
            return -1;
        if (_registration.LicenseInfo == null)
            return -1;
        if (!_registration.LicenseInfo.LicenseExpiresOnDate.HasValue)
            return -1;
        return (int)(_registration.LicenseInfo.LicenseExpiresOnDate.Value - _registration.LicenseInfo.FirstRegistrationDate).TotalDays;
    }

    /// <summary>
    /// Whole days from now until license expiry, truncated toward zero, so 1.9 days gives 1 and a
    /// date 0.5 days past gives 0. IsLicenseExpiring treats any value of 0 or less as expiring.
    /// </summary>
    public int GetLicenseDaysLeft()
    {
        WaitForInitialization();
        if (_registration == null)
            return -1;
        if (_registration.LicenseInfo == null)
            return -1;
        if (!_registration.LicenseInfo.LicenseExpiresOnDate.HasValue)
            return -1;
        DateTime now = DateTime.UtcNow;
        return (int)(_registration.LicenseInfo.LicenseExpiresOnDate.Value - now).TotalDays;
    }

    /// <summary>
    /// Same calculation as GetLicenseDaysTotal, using the support expiry date.
    /// </summary>
    public int GetSupportDaysTotal()
    {
        WaitForInitialization();
        if (_registration == null)
            return -1;
        if (_registration.LicenseInfo == null)
            return -1;
        if (!_registration.LicenseInfo.SupportExpiresOnDate.HasValue)
            return -1;
        return (int)(_registration.LicenseInfo.SupportExpiresOnDate.Value - _registration.LicenseInfo.FirstRegistrationDate).TotalDays;
    }

    public int GetSupportDaysLeft()
    {
        WaitForInitialization();
        if (_registration == null)
            return -1;
        if (_registration.LicenseInfo == null)
            return -1;
        if (!_registration.LicenseInfo.SupportExpiresOnDate.HasValue)
            return -1;
        DateTime now = DateTime.UtcNow;
        return (int)(_registration.LicenseInfo.SupportExpiresOnDate.Value - now).TotalDays;
    }

    /// <summary>
    /// Offline projects get the offline renewals URL; online, semi-online and any other scheme get
    /// the normal one.
    /// </summary>
    public string GetRenewalsUrl()
    {
        WaitForInitialization();
        if (_productProtection.ProtectionScheme == ProtectionScheme.Online || _productProtection.ProtectionScheme == ProtectionScheme.SemiOnline)
            return GetPopupsSettings().Purchases.Renewals;
        if (_productProtection.ProtectionScheme == ProtectionScheme.Offline)
            return GetPopupsSettings().Purchases.OfflineRenewals;
        return GetPopupsSettings().Purchases.Renewals;
    }

    public string GetLicensesUrl()
    {
        WaitForInitialization();
        if (_productProtection.ProtectionScheme == ProtectionScheme.Online || _productProtection.ProtectionScheme == ProtectionScheme.SemiOnline)
            return GetPopupsSettings().Purchases.Licenses;
        if (_productProtection.ProtectionScheme == ProtectionScheme.Offline)
            return GetPopupsSettings().Purchases.OfflineLicenses;
        return GetPopupsSettings().Purchases.Licenses;
    }

    public string GetProductName()
    {
        WaitForInitialization();
        return _productProtection.ProductName;
    }

    public string GetProjectName()
    {
        WaitForInitialization();
        return _productProtection.ProjectName;
    }

    public string GetLicenseCode()
    {
        WaitForInitialization();
        if (_registration == null)
            return string.Empty;
        if (_registration.LicenseInfo == null)
            return string.Empty;
        return _registration.LicenseInfo.LicenseCode;
    }

    public string GetWatermark()
    {
        WaitForInitialization();
        return _productProtection.Watermark;
    }

    /// <summary>
    /// Writes an offline activation request to a certificate file for exchange outside the app; the
    /// same trial checks as ActivateTrial apply first.
    /// </summary>
    public ClientActivationRequestResponseCode CreateActivationRequest(string path)
    {
        WaitForInitialization();
        if (!HasTrialPeriod())
            return ClientActivationRequestResponseCode.NotRequired;
        if (IsActivated())
            return ClientActivationRequestResponseCode.AlreadyActivated;
        var activationClient = new ActivationClient(_productProtection, GetProxySettings());
        byte[] request = activationClient.CreateRequest();
        if (!CertificateFile.Write(path, request))
            return ClientActivationRequestResponseCode.CannotCreateCertificate;
        return ClientActivationRequestResponseCode.Ok;
    }

    /// <summary>
    /// Offline counterpart of ActivateTrial: the reply bytes come from a certificate file instead
    /// of a live call. A missing or unreadable file gives WrongRequest, and a failed reply still
    /// replaces _activation.
    /// </summary>
    public ClientActivationResponseCode ActivateFromFile(string path)
    {
        WaitForInitialization();
        if (!HasTrialPeriod())
            return ClientActivationResponseCode.NotRequired;
        if (IsActivated())
            return ClientActivationResponseCode.AlreadyActivated;
        if (!File.Exists(path))
            return ClientActivationResponseCode.WrongRequest;
        byte[] response;
        if (!CertificateFile.TryRead(path, out response))
            return ClientActivationResponseCode.WrongRequest;
        var activationClient = new ActivationClient(_productProtection, GetProxySettings());
        _activation = activationClient.ActivateFromResponse(response);
        if (_activation == null)
        {
            _displayPluginError.Show(LiteralTable.Get(-1609909721));
            return ClientActivationResponseCode.CannotActivate;
        }
        if (_activation.ClientResponseCode != ClientActivationResponseCode.Ok)
        {
            _displayPluginError.Show(_activation.Message);
            return _activation.ClientResponseCode;
        }
        return ClientActivationResponseCode.Ok;
    }

    /// <summary>
    /// The license code is checked with OrderCodeValidation whatever the protection scheme, unlike
    /// RegisterLicense's scheme-based check.
    /// </summary>
    public ClientRegistrationRequestResponseCode CreateRegistrationRequest(string path, string licenseCode)
    {
        WaitForInitialization();
        if (!OrderCodeValidation.VerifyCode(licenseCode))
            return ClientRegistrationRequestResponseCode.WrongLicenseCode;
        var requestClient = new RegistrationRequestClient(_productProtection, GetProxySettings());
        byte[] request = requestClient.CreateRequest(licenseCode);
        if (!CertificateFile.Write(path, request))
            return ClientRegistrationRequestResponseCode.CannotCreateCertificate;
        // The code is saved once the request file is written, before any response arrives, so
        // GetStoredLicenseCode returns it for a pending offline registration.
        ProjectStorage.SaveLicenseCode(_productProtection.ProjectId, licenseCode);
        return ClientRegistrationRequestResponseCode.Ok;
    }

    /// <summary>
    /// Applies an offline registration response from a certificate file; the decoded registration
    /// replaces _registration even when its code is not Ok.
    /// </summary>
    public ClientRegistrationResponseCode RegisterFromFile(string path)
    {
        WaitForInitialization();
        if (!File.Exists(path))
            return ClientRegistrationResponseCode.WrongRequest;
        byte[] response;
        if (!CertificateFile.TryRead(path, out response))
            return ClientRegistrationResponseCode.WrongRequest;
        var requestClient = new RegistrationRequestClient(_productProtection, GetProxySettings());
        _registration = requestClient.RegisterFromResponse(response);
        if (_registration == null)
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923269));
            return ClientRegistrationResponseCode.CannotRegister;
        }
        if (_registration.ClientResponseCode != ClientRegistrationResponseCode.Ok)
        {
            _displayPluginError.Show(_registration.Message);
            return _registration.ClientResponseCode;
        }
        return ClientRegistrationResponseCode.Ok;
    }

    /// <summary>
    /// The license code is checked before the renewal code, the reverse of RenewLicense's order.
    /// </summary>
    public ClientRenewalRequestResponseCode CreateRenewalRequest(string path, string renewalCode, string licenseCode)
    {
        WaitForInitialization();
        if (!OrderCodeValidation.VerifyCode(licenseCode))
            return ClientRenewalRequestResponseCode.WrongLicenseCode;
        if (!OrderCodeValidation.VerifyCode(renewalCode))
            return ClientRenewalRequestResponseCode.WrongRenewalCode;
        var renewalClient = new RenewalClient(_productProtection, GetProxySettings());
        byte[] request = renewalClient.CreateRequest(licenseCode, renewalCode);
        if (!CertificateFile.Write(path, request))
            return ClientRenewalRequestResponseCode.CannotCreateCertificate;
        return ClientRenewalRequestResponseCode.Ok;
    }

    /// <summary>
    /// Applies an offline renewal response: on success only the in-memory LicenseInfo is replaced;
    /// this method writes nothing to the registration store.
    /// </summary>
    public ClientRenewalResponseCode RenewFromFile(string path)
    {
        WaitForInitialization();
        if (!File.Exists(path))
            return ClientRenewalResponseCode.WrongRequest;
        byte[] response;
        if (!CertificateFile.TryRead(path, out response))
            return ClientRenewalResponseCode.WrongRequest;
        var renewalClient = new RenewalClient(_productProtection, GetProxySettings());
        LocalRenewal renewal = renewalClient.RenewFromResponse(response);
        if (renewal == null)
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923159));
            return ClientRenewalResponseCode.CannotRenew;
        }
        if (renewal.ClientResponseCode != ClientRenewalResponseCode.Ok)
        {
            _displayPluginError.Show(renewal.Message);
            return renewal.ClientResponseCode;
        }
        _registration.LicenseInfo = renewal.LicenseInfo;
        return ClientRenewalResponseCode.Ok;
    }

    /// <summary>
    /// Shows the activation popup only when there is neither a license nor an active trial;
    /// otherwise it shows a message explaining why not.
    /// </summary>
    public void ShowTrialActivationPopup()
    {
        WaitForInitialization();
        if (IsLicensed())
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923308));
            return;
        }
        if (IsActivated())
        {
            _displayPluginError.Show(LiteralTable.Get(-1609923361));
            return;
        }
        ShowPopup(PopupType.TrialActivationDirectly);
    }

    /// <summary>
    /// Shows the activation popup at launch only for an unlicensed, not yet activated product with
    /// trial enabled and the ShowOnLaunch setting.
    /// </summary>
    private void ShowTrialActivationOnLaunch()
    {
        if (IsActivated())
            return;
        if (IsLicensed())
            return;
        if (!_productProtection.TrialPeriod.Enabled)
            return;
        if (GetPopupsSettings().ShowActivationType == ShowActivationPopupType.DoNotShow)
            return;
        if (GetPopupsSettings().ShowActivationType == ShowActivationPopupType.ShowOnLaunch)
            ShowTrialActivationPopup();
    }

    /// <summary>
    /// Decides at launch whether to show the registration popup. The order matters: it shows when
    /// there is no trial and no license, or when the trial is expired and unlicensed. A licensed
    /// product shows it only for an expiring license, expiring support or a block. Otherwise the
    /// configured frequency rules apply.
    /// </summary>
    private void ShowRegistrationOnLaunch()
    {
        if (GetPopupsSettings().ShowRegistrationType == ShowRegistrationPopupType.DoNotShow)
            return;
        if (!IsTrialEnabled() && !IsLicensed())
        {
            ShowRegistrationPopup();
            return;
        }
        if (IsTrialExpired() && !IsLicensed())
        {
            ShowRegistrationPopup();
            return;
        }
        // Licensed products always return here, so the frequency rules below apply only to
        // unlicensed trials that have not expired.
        if (IsLicensed())
        {
            if (IsLicenseExpiring() || IsSupportExpiring() || IsLicenseBlocked())
                ShowRegistrationPopup();
            return;
        }
        // An unset type means no periodic popup.
        var registrationType = GetPopupsSettings().ShowRegistrationType;
        if (!registrationType.HasValue)
            return;
        switch (registrationType.Value)
        {
            case ShowRegistrationPopupType.ShowOnEachLaunchX:
                // Checked before the launch is recorded, so the tracker's decision uses the count
                // from earlier launches.
                if (RegistrationPopupTracker.ShouldShow(_productProtection.Version, _productProtection.PopupsSettingsV2.ShowRegistrationTypeValue.Value))
                    ShowRegistrationPopup();
                // The launch is recorded whether or not the popup showed.
                RegistrationPopupTracker.RegisterLaunch(_productProtection.Version);
                break;
            case ShowRegistrationPopupType.ShowOnEachDayX:
                if (DailyPopupTracker.ShouldShow(_productProtection.Version, _productProtection.PopupsSettingsV2.ShowRegistrationTypeValue.Value))
                {
                    // Marked as shown before the popup opens, so the daily record is updated even
                    // if showing the popup fails.
                    DailyPopupTracker.MarkShown(_productProtection.Version);
                    ShowRegistrationPopup();
                }
                break;
        }
    }

    public void ShowRegistrationPopup()
    {
        WaitForInitialization();
        ShowPopup(IsTrialEnabled() ? PopupType.TrialRegistrationDirectly : PopupType.RetailRegistrationDirectly);
    }

    public void ShowRenewalPopup()
    {
        WaitForInitialization();
        ShowPopup(PopupType.LicenseRenewalDirectly);
    }

    /// <summary>
    /// Each popup gets this manager instance, so its actions run through the same shared state.
    /// </summary>
    private void ShowPopup(PopupType popupType)
    {
        var popup = new PopupWindow(_productProtection.PlatformType, popupType, _productProtection.Version, this);
        popup.Initialize();
        popup.Show();
    }

    /// <summary>
    /// Checks for updates and returns them as XML. A null reply gives CannotCheck, and a reply
    /// without update data gives WrongRequest. Otherwise the change notes are HTML-decoded, the
    /// list is serialized, and the server's code and message are returned. Both out values are set
    /// on every path.
    /// </summary>
    public ClientCheckUpdatesResponseCode CheckForUpdates(out string updatesXml, out string message)
    {
        WaitForInitialization();
        updatesXml = string.Empty;
        var updateChecker = new UpdateChecker(_productProtection, GetProxySettings());
        LocalProductUpdates updates = updateChecker.Check();
        if (updates == null)
        {
            message = LiteralTable.Get(-1609923397);
            return ClientCheckUpdatesResponseCode.CannotCheck;
        }
        LocalProductUpdateInfo[] updateInfos = ToLocalUpdateInfos(updates.ProductUpdateInfos);
        if (updateInfos == null)
        {
            message = LiteralTable.Get(-1609923422);
            return ClientCheckUpdatesResponseCode.WrongRequest;
        }
        foreach (LocalProductUpdateInfo updateInfo in updateInfos)
            updateInfo.Changes = HttpUtility.HtmlDecode(updateInfo.Changes);
        byte[] data = XmlSerialization.Serialize(XmlSerializers.LocalProductUpdateInfos, updateInfos);
        // The serialized bytes are decoded with the system's default code page.
        updatesXml = Encoding.Default.GetString(data);
        message = updates.Message;
        return updates.ClientResponseCode;
    }

    /// <summary>
    /// Copies the four displayed fields into local update records; a null array maps to null, which
    /// CheckForUpdates reports as WrongRequest.
    /// </summary>
    private static LocalProductUpdateInfo[] ToLocalUpdateInfos(ProductUpdateInfo[] updateInfos)
    {
        if (updateInfos == null)
            return null;
        var result = new LocalProductUpdateInfo[updateInfos.Length];
        for (int index = 0; index < result.Length; index++)
        {
            var localInfo = new LocalProductUpdateInfo();
            localInfo.Changes = updateInfos[index].Changes;
            localInfo.DownloadLink = updateInfos[index].DownloadLink;
            localInfo.PublishDate = updateInfos[index].DatePublished;
            localInfo.Version = updateInfos[index].Version;
            result[index] = localInfo;
        }
        return result;
    }

    public bool IsChecksumChanged()
    {
        WaitForInitialization();
        return _productProtection.ProtectionBlockings.ChecksumChanged;
    }

    /// <summary>
    /// Writes the settings to the same file GetProxySettings reads and replaces the cache, so later
    /// clients use them without a reload.
    /// </summary>
    public void SetProxySettings(ProxySettings proxySettings)
    {
        var proxySettingsPath = Path.Combine(PathResolver.GetDataFolder(_productProtection.PlatformType), AppDataPaths.GetProxySettingsFileName());
        var proxySettingsStore = new ProxySettingsStore();
        proxySettingsStore.Save(proxySettingsPath, proxySettings);
        _userProxySettings = proxySettings;
    }
}

/*
 * Drives LicenseManager the way a host does: each test starts a manager, calls one job and checks
 * the result code and what was or wasn't stored. The test server refuses requests, so online jobs
 * end with WrongRequest, while local checks of codes or email fail first without it. To test
 * status reading, helpers write registration and trial files straight through the stores, with the
 * key derived from the project.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Constants;
using WeldaLio.Forms;

namespace WeldaLio.Services.Tests
{
    /// <summary>
    /// The jobs, through LicenseManager as a host joins it, against the stand-in server that
    /// refuses everything. What a granting answer would store is stored behind the checks, with the
    /// tests' own key.
    /// </summary>
    [TestFixture]
    public class LicenseManagerTests
    {
        private const string LicenseCode = "19.1.LICENSE-1234";
        private const string RenewalCode = "19.1.RENEWAL-5678";
        /// <summary>
        /// Read once per fixture from protection.xml beside the test assembly; a missing file
        /// throws while the type initializes and fails every test here.
        /// </summary>
        private static readonly ProjectOptionsManualProtection Project = ProjectLoader.Load();
        /// <summary>
        /// Derived the same way ServiceClient derives its key, so files written with it load in
        /// LicenseManager.
        /// </summary>
        private static readonly SymmetricKey Key = KeyProvider.CreateKey(Project.AesEncryptionKey);

        [TearDown]
        public void ClearState()
        {
            TestHost.ClearState();
        }

        private static LicenseManager StartedManager()
        {
            // Each call makes a new manager that reads the stored files afresh; calling it twice
            // stands for a restart of the host.
            var manager = new LicenseManager();
            manager.Initialize();
            return manager;
        }

        private static PlatformBindings ThisMachine()
        {
            // The running machine's bindings, the same ones ServiceClient puts in requests, so
            // stored files made with them pass the bindings check.
            return new PlatformBinder().GetBindings(Project.PlatformType);
        }

        private static void StoreRegistration(ClientRegistrationResponseCode code, PlatformBindings bindings)
        {
            // Dates are set relative to now so the status test gets whole numbers: from 10 days
            // ago to 20 days and one hour ahead gives 30 days total and 20 left, the extra hour
            // keeping the count from dropping to 19 while the test runs; support ended an hour
            // ago.
            var registration = new LocalRegistration
            {
                ClientResponseCode = code,
                CurrentBindings = bindings,
                LicenseInfo = new LicenseInfo
                {
                    LicenseCode = LicenseCode,
                    FirstRegistrationDate = DateTime.UtcNow.AddDays(-10),
                    LicenseExpiresOnDate = DateTime.UtcNow.AddDays(20).AddHours(1),
                    SupportExpiresOnDate = DateTime.UtcNow.AddHours(-1),
                    LicenseType = new LicenseType { TypeId = 3 }
                },
                OrderInfo = new OrderInfo { OrderDate = new DateTime(2026, 11, 2), CustomerName = "Ada", CustomerEmail = "ada@example.com" }
            };
            // Saved without any server answer, as RegisterFromResponse would save an Ok answer.
            new RegistrationStore(Project.PlatformType, Project.Version).Save(Key, registration);
        }

        private static void StoreTrial(SymmetricKey key)
        {
            // A 14-day trial allowing 5 launches with 1 already counted, bound to this machine.
            var activation = new LocalActivation
            {
                ClientResponseCode = ClientActivationResponseCode.Ok,
                AllowedStartDate = DateTime.UtcNow,
                AllowedEndDate = DateTime.UtcNow.AddDays(14),
                UseLaunchesLimit = true,
                LaunchesMax = 5,
                Launches = 1,
                CurrentBindings = ThisMachine()
            };
            new TrialStore(Project.PlatformType, Project.Version).Save(key, activation);
        }

        [Test]
        public void Start_LoadsProjectCreatesStateAndFinishesUnlicensed()
        {
            var manager = new LicenseManager();
            manager.Initialize();
            manager.StartRegistrationCheck();

            Assert.That(delegate { return manager.IsBusy(); }, Is.True.After(30000, 100));
            Assert.AreEqual("Tested product", manager.GetProductName());
            // The state file exists once the check has started, so StartRegistrationCheck creates
            // it.
            Assert.IsTrue(new LocalStateStore(Project.PlatformType, Project.Version).Exists());
            Assert.IsFalse(manager.IsLicensed());
        }

        [Test]
        public void ActivateTrial_Online_IsRefused()
        {
            LicenseManager manager = StartedManager();

            Assert.AreEqual(ClientActivationResponseCode.WrongRequest, manager.ActivateTrial());
            Assert.IsFalse(manager.IsActivated());
            // Nothing was stored by the refused activation, so deactivation reports NotActivated.
            Assert.AreEqual(ClientDeactivateSoftwareResponseCode.NotActivated, manager.DeactivateTrial());
        }

        [Test]
        public void ActivateTrial_FromFiles_IsRefused()
        {
            LicenseManager manager = StartedManager();
            string requestPath = Path.Combine(TestHost.Folder, "WeldaLio", "activation.request");
            string answerPath = Path.Combine(TestHost.Folder, "WeldaLio", "activation.answer");

            // The request file holds the encoded request as base64; the test posts the decoded
            // bytes itself and writes the answer back as base64, moving the files as a user would.
            Assert.AreEqual(ClientActivationRequestResponseCode.Ok, manager.CreateActivationRequest(requestPath));
            using (var client = new WebClient())
            {
                byte[] answer = client.UploadData(TestHost.ServerUrl, Convert.FromBase64String(File.ReadAllText(requestPath)));
                File.WriteAllText(answerPath, Convert.ToBase64String(answer));
            }

            Assert.AreEqual(ClientActivationResponseCode.WrongRequest, manager.ActivateFromFile(answerPath));
            Assert.IsFalse(manager.IsActivated());
            // An answer of 48 zero bytes that reads as nothing gives CannotActivate, while a
            // readable refusal gives WrongRequest and a missing file gives WrongRequest too.
            File.WriteAllText(answerPath, Convert.ToBase64String(new byte[48]));
            Assert.AreEqual(ClientActivationResponseCode.CannotActivate, manager.ActivateFromFile(answerPath));
            Assert.AreEqual(ClientActivationResponseCode.WrongRequest, manager.ActivateFromFile(answerPath + ".missing"));
        }

        [Test]
        public void RegisterLicense_Online_IsRefusedAndStoresNoCode()
        {
            LicenseManager manager = StartedManager();

            Assert.AreEqual(ClientRegistrationResponseCode.WrongRequest, manager.RegisterLicense(LicenseCode));
            Assert.IsFalse(manager.IsLicensed());
            // With no code stored the getter gives an empty string, and a refused registration
            // stores none.
            Assert.AreEqual(string.Empty, manager.GetStoredLicenseCode());
        }

        [Test]
        public void CreateRegistrationRequest_ChecksCodeWritesFileAndKeepsCode()
        {
            LicenseManager manager = StartedManager();
            string requestPath = Path.Combine(TestHost.Folder, "WeldaLio", "registration.request");

            // A malformed code writes no request file; an accepted one writes it and keeps the
            // code, unlike the refused online registration.
            Assert.AreEqual(ClientRegistrationRequestResponseCode.WrongLicenseCode, manager.CreateRegistrationRequest(requestPath, "19.2.NOSECONDPART"));
            Assert.IsFalse(File.Exists(requestPath));
            Assert.AreEqual(ClientRegistrationRequestResponseCode.Ok, manager.CreateRegistrationRequest(requestPath, LicenseCode));
            Assert.IsTrue(File.Exists(requestPath));
            Assert.AreEqual(LicenseCode, manager.GetStoredLicenseCode());
        }

        [Test]
        public void RenewLicense_Online_ChecksCodesThenIsRefused()
        {
            LicenseManager manager = StartedManager();

            // Each code is checked before any request goes out; only when both are well formed
            // does the server's refusal come back.
            Assert.AreEqual(ClientRenewalResponseCode.WrongRenewalCode, manager.RenewLicense("short", LicenseCode));
            Assert.AreEqual(ClientRenewalResponseCode.WrongLicenseCode, manager.RenewLicense(RenewalCode, "short"));
            Assert.AreEqual(ClientRenewalResponseCode.WrongRequest, manager.RenewLicense(RenewalCode, LicenseCode));
        }

        [Test]
        public void CreateRenewalRequest_WritesFile_AndMissingAnswerIsWrongRequest()
        {
            LicenseManager manager = StartedManager();
            string requestPath = Path.Combine(TestHost.Folder, "WeldaLio", "renewal.request");

            Assert.AreEqual(ClientRenewalRequestResponseCode.Ok, manager.CreateRenewalRequest(requestPath, RenewalCode, LicenseCode));
            Assert.IsTrue(File.Exists(requestPath));
            Assert.AreEqual(ClientRenewalResponseCode.WrongRequest, manager.RenewFromFile(requestPath + ".missing"));
        }

        [Test]
        public void DeregisterLicense_NoneStored_ThenStoredIsRefusedAndStays()
        {
            // Fresh state holds no registration, so deregistration stops with LicenseNotFound
            // before asking the server.
            Assert.AreEqual(ClientDeregisterSoftwareResponseCode.LicenseNotFound, StartedManager().DeregisterLicense());

            StoreRegistration(ClientRegistrationResponseCode.Ok, ThisMachine());
            LicenseManager manager = StartedManager();

            // With a registration stored the server is asked and refuses; the file and the
            // licensed state are kept.
            Assert.AreEqual(ClientDeregisterSoftwareResponseCode.WrongRequest, manager.DeregisterLicense());
            Assert.IsTrue(new RegistrationStore(Project.PlatformType, Project.Version).Exists());
            Assert.IsTrue(manager.IsLicensed());
        }

        [Test]
        public void SubscribeForNews_ChecksEmailThenIsRefused()
        {
            LicenseManager manager = StartedManager();

            // The address is checked locally first; only a well-formed one reaches the server.
            Assert.AreEqual(ClientSubscribeForNewsResponseCode.WrongEmail, manager.SubscribeForNews("not an address"));
            Assert.AreEqual(ClientSubscribeForNewsResponseCode.WrongRequest, manager.SubscribeForNews("ada@example.com"));
        }

        [Test]
        public void CheckForUpdates_IsRefused_AndWithoutServerCannotCheck()
        {
            LicenseManager manager = StartedManager();
            string updatesXml;
            string message;

            Assert.AreEqual(ClientCheckUpdatesResponseCode.WrongRequest, manager.CheckForUpdates(out updatesXml, out message));
            Assert.IsNotEmpty(message);

            // With the server stopped no answer comes, giving CannotCheck; finally restarts it so
            // later tests still have a server.
            TestHost.StopServer();
            try
            {
                Assert.AreEqual(ClientCheckUpdatesResponseCode.CannotCheck, manager.CheckForUpdates(out updatesXml, out message));
            }
            finally
            {
                TestHost.StartServer();
            }
        }

        [Test]
        public void Status_OfStoredLicense()
        {
            // The stored code is LicenseIsBlocked, yet the manager still counts the license as
            // held and reports it blocked.
            StoreRegistration(ClientRegistrationResponseCode.LicenseIsBlocked, ThisMachine());
            LicenseManager manager = StartedManager();

            Assert.IsTrue(manager.IsLicensed());
            Assert.IsTrue(manager.IsLicenseBlocked());
            Assert.AreEqual(30, manager.GetLicenseDaysTotal());
            Assert.AreEqual(20, manager.GetLicenseDaysLeft());
            // The license ends in 20 days and is not expiring, while support that ended an hour
            // ago counts as expiring.
            Assert.IsFalse(manager.IsLicenseExpiring());
            Assert.IsTrue(manager.IsSupportExpiring());
            Assert.AreEqual(3, manager.GetLicenseTypeId());
            Assert.AreEqual(LicenseCode, manager.GetLicenseCode());
            Assert.AreEqual("Ada", manager.GetCustomerName());
            Assert.AreEqual("ada@example.com", manager.GetCustomerEmail());
            Assert.AreEqual(new DateTime(2026, 11, 2), manager.GetOrderDate());
            // No trial is stored, so the remaining trial days come back as -1.
            Assert.AreEqual(-1, manager.GetTrialDaysRemaining());
        }

        [Test]
        public void Status_OfStoredTrial_CountsLaunchesAcrossRestarts()
        {
            StoreTrial(Key);
            LicenseManager manager = StartedManager();

            Assert.IsTrue(manager.IsActivated());
            Assert.IsFalse(manager.IsTrialExpired());
            // Fourteen days from today give 14 days, or 2 whole weeks.
            Assert.AreEqual(14, manager.GetTrialDaysRemaining());
            Assert.AreEqual(2, manager.GetTrialRemaining(Dimension.Weeks));
            // Each start counts a launch: the stored 1 becomes 2 on this start, leaving 4 of 5,
            // and the next start makes 3, leaving 3.
            Assert.AreEqual(4, manager.GetLaunchesLeft());
            Assert.AreEqual(3, StartedManager().GetLaunchesLeft());
        }

        [Test]
        [Apartment(ApartmentState.STA)]
        public void RegistrationPopup_RegisterButtonReachesServer()
        {
            LicenseManager manager = StartedManager();
            const string popupCode = "19.1.POPUP-0042";
            var popup = new PopupWindow(Project.PlatformType, PopupType.RetailRegistrationDirectly, Project.Version, manager);
            popup.Initialize();
            // The Shown handler types the code, clicks register and closes the window, so no user
            // is needed.
            popup.Shown += delegate
            {
                popup.Controls["licenseCode"].Text = popupCode;
                ((Button)popup.Controls["register"]).PerformClick();
                popup.Close();
            };

            popup.Show();

            // The server logs each refused request with its code; polling every 100 ms for up to 5
            // s shows the button sent a registration request with the typed code.
            Assert.That(delegate { return TestHost.ServerLogged("Refused RegistrationRequest " + popupCode); }, Is.True.After(5000, 100));
            Assert.IsFalse(manager.IsLicensed());
        }

        [Test]
        public void ProxySettings_SetAreGivenBackToNextStart()
        {
            var settings = new ProxySettings { ProxyType = ProxyType.Custom, Host = new ProxyHost { Address = "127.0.0.1", Port = 3128 } };
            // Set through one manager and read through a new one, so the settings must pass
            // through storage.
            StartedManager().SetProxySettings(settings);

            ProxySettings loaded = StartedManager().GetProxySettings();

            Assert.AreEqual(ProxyType.Custom, loaded.ProxyType);
            Assert.AreEqual(3128, loaded.Host.Port);
        }
    }
}

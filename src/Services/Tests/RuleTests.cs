/*
 * Checks the rules below the jobs: stored files load only with this machine's bindings and the
 * project key, the registration popup is counted by launch and by day, and host names are checked
 * against a deny rule. State is cleared after each test.
 */
using System;
using System.Globalization;
using NUnit.Framework;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Constants;

namespace WeldaLio.Services.Tests
{
    /// <summary>
    /// The rules the jobs rest on that no job test reaches.
    /// </summary>
    [TestFixture]
    public class RuleTests
    {
        private static readonly ProjectOptionsManualProtection Project = ProjectLoader.Load();

        [TearDown]
        public void ClearState()
        {
            TestHost.ClearState();
        }

        [Test]
        public void StoredFiles_WithOtherBindingsOrAnotherKey_AreNotLoaded()
        {
            SymmetricKey key = KeyProvider.CreateKey(Project.AesEncryptionKey);
            // A machine named "other": the registration saves fine, but loading it for this
            // machine fails the bindings check.
            var otherMachine = new PlatformBindings { PlatformType = Project.PlatformType, ComputerName = "other", HardwareId = "OTHER" };
            var registration = new LocalRegistration { ClientResponseCode = ClientRegistrationResponseCode.Ok, CurrentBindings = otherMachine, LicenseInfo = new LicenseInfo { LicenseCode = "19.1.LICENSE-1234" } };
            new RegistrationStore(Project.PlatformType, Project.Version).Save(key, registration);
            var trial = new LocalActivation { ClientResponseCode = ClientActivationResponseCode.Ok, AllowedEndDate = DateTime.UtcNow.AddDays(1) };
            // The trial is saved under a key other than the project's, so the manager can't read
            // it and sees no trial.
            new TrialStore(Project.PlatformType, Project.Version).Save(KeyProvider.CreateKey(Convert.ToBase64String(new byte[32])), trial);

            var manager = new LicenseManager();
            manager.Initialize();

            Assert.IsFalse(manager.IsLicensed());
            Assert.IsFalse(manager.IsActivated());
            // Deregistration finds the registration despite its foreign bindings, so the server is
            // asked and refuses.
            Assert.AreEqual(ClientDeregisterSoftwareResponseCode.WrongRequest, manager.DeregisterLicense(), "deregistration reads the license whatever its bindings");
        }

        [Test]
        public void RegistrationPopup_ShowsOnEveryXthLaunch()
        {
            bool[] shown = new bool[7];
            for (int launch = 0; launch < shown.Length; launch++)
            {
                // The count is read before it is raised: with x = 3, launches 0, 3 and 6 leave
                // remainder 0 and show the popup.
                shown[launch] = RegistrationPopupTracker.ShouldShow("1.0", 3);
                RegistrationPopupTracker.RegisterLaunch("1.0");
            }

            Assert.AreEqual(new[] { true, false, false, true, false, false, true }, shown);
        }

        [Test]
        public void RegistrationPopup_ShowsEveryXDays()
        {
            Assert.IsTrue(DailyPopupTracker.ShouldShow("1.0", 2), "never shown");
            DailyPopupTracker.MarkShown("1.0");
            Assert.IsFalse(DailyPopupTracker.ShouldShow("1.0", 2), "shown today");

            // Backdates the stored day to two days ago: with x = 2 the popup shows again, with x =
            // 3 it does not yet.
            ProjectStorage.WriteValue("popup_day_1.0", DateTime.UtcNow.Date.AddDays(-2).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            Assert.IsTrue(DailyPopupTracker.ShouldShow("1.0", 2));
            Assert.IsFalse(DailyPopupTracker.ShouldShow("1.0", 3));
        }

        [Test]
        public void HostCheck_DeniesDecompilersAndDebuggers()
        {
            Assert.IsFalse(LicenseChecker.IsAllowed("DNSPY"));
            Assert.IsFalse(LicenseChecker.IsAllowed("x64dbg"));
            // An empty name is denied too, while an ordinary one passes.
            Assert.IsFalse(LicenseChecker.IsAllowed(string.Empty));
            Assert.IsTrue(LicenseChecker.IsAllowed("Example"));
        }
    }
}

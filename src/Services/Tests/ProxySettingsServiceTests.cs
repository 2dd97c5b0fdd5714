/*
 * NUnit tests for ProxySettingsStore: loading with no path, saving to a file, and saving then
 * loading the same file.
 */
using System.IO;
using WeldaLio.Bo.Core;
using WeldaLio.Constants;
using WeldaLio.Services;
using NUnit.Framework;

namespace WeldaLio.Services.Tests
{
    [TestFixture]
    public class ProxySettingsServiceTests
    {
        [Test]
        public void CreateNewProxy_NoConfig_Success()
        {
            var service = new ProxySettingsStore();
            // A null path yields a non-null settings object with ProxyType.NoProxy rather than an
            // error.
            ProxySettings settings = service.Load(null);

            Assert.IsNotNull(settings);
            Assert.That(settings.ProxyType, Is.EqualTo(ProxyType.NoProxy));
        }

        [Test]
        public void SuccessSave()
        {
            var service = new ProxySettingsStore();

            var settings = new ProxySettings {Host = new ProxyHost {Address = "127.0.0.1", Port = 99}, ProxyType = ProxyType.Custom};

            // Save reports success through its return value, and the test also checks that the
            // file exists on disk.
            bool isSaved = service.Save(@"data\test_Proxy.xml", settings);

            Assert.IsTrue(isSaved);
            Assert.IsTrue(File.Exists(@"data\test_Proxy.xml"));
        }

        [Test]
        public void SuccessLoad()
        {
            var service = new ProxySettingsStore();
            var srcProxy = new ProxySettings { Host = new ProxyHost { Address = "127.0.0.1", Port = 99 }, ProxyType = ProxyType.Custom };
            service.Save(@"data\test_Proxy.xml", srcProxy);

            ProxySettings settings = service.Load(@"data\test_Proxy.xml");

            // Only ProxyType and Host.Address are compared, so the port is not checked after the
            // round trip.
            Assert.IsTrue(settings.ProxyType == srcProxy.ProxyType);
            Assert.AreEqual(settings.Host.Address, srcProxy.Host.Address);
        }

        [TearDown]
        public void Cleanup()
        {
            // Runs after every test, so SuccessLoad never reads a file left by SuccessSave,
            // whatever the run order.
            File.Delete(@"data\test_Proxy.xml");
        }
    }
}

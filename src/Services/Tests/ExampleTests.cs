using NUnit.Framework;

namespace WeldaLio.Services.Tests
{
    /// <summary>
    /// The console commands, through the built example host run with the tests' project file.
    /// </summary>
    [TestFixture]
    public class ExampleTests
    {
        [TearDown]
        public void ClearState()
        {
            TestHost.ClearState();
        }

        [Test]
        public void Watermark_PrintsWatermarkAndExits()
        {
            Assert.AreEqual("Tested product watermark", TestHost.RunExample("/watermark"));
        }

        [Test]
        public void CommandWithWrongArgumentCount_StartsAsUsual()
        {
            Assert.AreEqual("Tested product\nNeither licensed nor in trial", TestHost.RunExample("/register"));
            Assert.AreEqual("Tested product\nNeither licensed nor in trial", TestHost.RunExample("/watermark extra"));
        }
    }
}

/*
 * These tests check the order and code rules with fixed inputs, calling static methods and sharing
 * no state. They cover which prefixes VerifyCode and VerifyOrder accept, the length bounds, the
 * checksum on j codes, the normalizer's round trip and the e-mail pattern.
 */
using NUnit.Framework;

namespace WeldaLio.Services.Tests
{
    /// <summary>
    /// The license and renewal code checks and the e-mail check.
    /// </summary>
    [TestFixture]
    public class ValidationTests
    {
        // The text after the last dash is the CRC-8 of the text before it: 51 for "19.2.KEY-ABCj".
        private const string CheckedShareitCode = "19.2.KEY-ABCj-51";

        [Test]
        public void VerifyCode_EachPrefixList()
        {
            Assert.IsTrue(OrderCodeValidation.VerifyCode("19.1.NODASHCODE"), "Paddle codes pass once long enough");
            Assert.IsTrue(OrderCodeValidation.VerifyCode("19.2.KEY-ABCD"), "Shareit codes not ending in j pass");
            Assert.IsTrue(OrderCodeValidation.VerifyCode("UNKNOWNPREFIX-1"), "unknown prefixes pass");
            // A prefix ending in w marks an order, so VerifyCode rejects it while VerifyOrder
            // accepts it; the plain prefix goes the other way.
            Assert.IsFalse(OrderCodeValidation.VerifyCode("19.2w.KEY-ABCD"), "double-code prefixes are orders, not codes");
            Assert.IsTrue(OrderCodeValidation.VerifyOrder("19.2w.KEY-ABCD"));
            Assert.IsFalse(OrderCodeValidation.VerifyOrder("19.2.KEY-ABCD"));
            Assert.IsFalse(OrderCodeValidation.VerifyCode("19.1.ABC"), "too short");
            // A code of 128 characters is past the upper bound.
            Assert.IsFalse(OrderCodeValidation.VerifyCode(new string('A', 128)), "too long");
        }

        [Test]
        public void VerifyCode_JCodesNeedTheirChecksum()
        {
            Assert.IsTrue(OrderCodeValidation.VerifyCode(CheckedShareitCode));
            // This is the checked code with its checksum one above the computed 51, so the check
            // must compare the value exactly.
            Assert.IsFalse(OrderCodeValidation.VerifyCode("19.2.KEY-ABCj-52"));
            Assert.IsTrue(LegacyCodeValidator.VerifyLicenseCode(CheckedShareitCode));
            // The legacy renewal check rejects a Shareit code that VerifyCode accepts in the first
            // test.
            Assert.IsFalse(LegacyCodeValidator.VerifyRenewalCode("19.2.KEY-ABCD"));
        }

        [Test]
        public void VerifyCodeAndOrder_WithoutSecondPart_AreFalse()
        {
            // Without a dash after the prefix there is no second part, so both checks fail.
            Assert.IsFalse(OrderCodeValidation.VerifyCode("19.2.NOSECONDPART"));
            Assert.IsFalse(OrderCodeValidation.VerifyOrder("19.2w.NOSECONDPART"));
        }

        [Test]
        public void Normalizer_ReplacesSymbolsThatPaymentSystemsDrop()
        {
            string normalized = OrderCodeNormalizer.NormalizeString("a-b_c");

            Assert.AreEqual("azMeKabqwGuc", normalized);
            Assert.AreEqual("a-b_c", OrderCodeNormalizer.DenormalizeString(normalized));
            // The checked code still passes once normalized.
            Assert.IsTrue(LegacyCodeValidator.VerifyLicenseCode(OrderCodeNormalizer.NormalizeString(CheckedShareitCode)), "the checksum is read after denormalizing");
        }

        [Test]
        public void IsEmailValid_TakesWholeAddressesOfAnyCase()
        {
            Assert.IsTrue(TextValidation.IsEmailValid("Ada.Lovelace@Example.com"));
            // A host without a dot fails.
            Assert.IsFalse(TextValidation.IsEmailValid("ada@localhost"));
            // Text around an address fails, so the whole string must match.
            Assert.IsFalse(TextValidation.IsEmailValid("write to ada@example.com"));
            Assert.IsFalse(TextValidation.IsEmailValid(string.Empty));
        }
    }
}

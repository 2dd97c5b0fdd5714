/*
 * Decides whether an order code or order string is acceptable by its length, its dotted prefix
 * and, in some cases, a checksum. VerifyCode and VerifyOrder run the same steps: the value must be
 * non-empty and 10 to 127 characters long. Any value that does not start with a ShareitPrefixes or
 * ShareitDoubleCodePrefixes entry is accepted early. The rest must pass a prefix check, and then a
 * checksum check if the second hyphen-separated segment ends in "j". The two methods differ only
 * in which prefix list that prefix check accepts.
 */
using System;
using System.Text;

namespace WeldaLio.Services
{
    public static class OrderCodeValidation
    {
        /// <summary>
        /// A value starting with any PaddlePrefixes entry is accepted by IsOrderCodeOldCodeName, so
        /// it never reaches the checksum step.
        /// </summary>
        private static readonly string[] PaddlePrefixes = new[] {"19.1.", "19.1w."};

        private static readonly string[] ShareitPrefixes = new[]
            {
                "19.2.", "9.2e.", "19.2a.", "19.2b.", "19.2c."
            };

        private static readonly string[] ShareitDoubleCodePrefixes = new[]
            {
                "19.2w.", "19.2Ww.", "19.2wW.", "19.2WW."
            };

        public static bool VerifyCode(string codeToVerify)
        {
            if (string.IsNullOrEmpty(codeToVerify))
            {
                return false;
            }

            if (!IsOrderCodeSuitable(codeToVerify))
            {
                return false;
            }

            // Only values starting with a ShareitPrefixes or ShareitDoubleCodePrefixes entry get
            // past this point. IsOrderCode then keeps just the ShareitPrefixes ones.
            if (IsOrderCodeOldCodeName(codeToVerify))
            {
                return true;
            }

            if (!IsOrderCode(codeToVerify))
            {
                return false;
            }

            // RemoveEmptyEntries makes sure parts[1] is non-empty, so taking its last character
            // cannot go out of range.
            string[] parts = codeToVerify.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return false;
            }

            // Example: for "19.2.ABC-XYZj-123", parts[1] is "XYZj", so the checksum of
            // "19.2.ABC-XYZj" must format to "123". Any other final character accepts the code
            // without a checksum.
            string verificationCode = parts[1].Substring(parts[1].Length - 1, 1);
            switch (verificationCode)
            {
                case "j":
                    return IsOrderCodeString(codeToVerify);
                default:
                    return true;
            }
        }

        public static bool VerifyOrder(string orderToVerify)
        {
            if (string.IsNullOrEmpty(orderToVerify))
            {
                return false;
            }

            if (!IsOrderCodeSuitable(orderToVerify))
            {
                return false;
            }

            if (IsOrderCodeOldCodeName(orderToVerify))
            {
                return true;
            }

            // IsOrder accepts ShareitDoubleCodePrefixes where VerifyCode's IsOrderCode accepts
            // ShareitPrefixes. This is the only step in which the two verifiers differ.
            if (!IsOrder(orderToVerify))
            {
                return false;
            }

            string[] parts = orderToVerify.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return false;
            }

            string verificationCode = parts[1].Substring(parts[1].Length - 1, 1);
            switch (verificationCode)
            {
                case "j":
                    return IsOrderCodeString(orderToVerify);
                default:
                    return true;
            }
        }

        private static bool IsPaddle(string value)
        {
            foreach (string prefix in PaddlePrefixes)
            {
                // IndexOf with InvariantCulture is culture-aware rather than ordinal, and a result
                // of 0 means the prefix starts the value.
                if (value.IndexOf(prefix, StringComparison.InvariantCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsShareitDouble(string value)
        {
            foreach (string prefix in ShareitDoubleCodePrefixes)
            {
                if (value.IndexOf(prefix, StringComparison.InvariantCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsShareit(string value)
        {
            foreach (string prefix in ShareitPrefixes)
            {
                if (value.IndexOf(prefix, StringComparison.InvariantCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsOrderCodeSuitable(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }
            // Accepts lengths from 10 to 127 inclusive. IsOrderSuitable applies the same bounds.
            return (code.Length >= 10) && (code.Length < 128);
        }

        public static bool IsOrderSuitable(string order)
        {
            if (string.IsNullOrEmpty(order))
            {
                return false;
            }
            return (order.Length >= 10) && (order.Length < 128);
        }

        /// <summary>
        /// Returns true both for PaddlePrefixes values and for values matching none of the three
        /// lists. Only the two Shareit lists give false.
        /// </summary>
        private static bool IsOrderCodeOldCodeName(string value)
        {
            if (IsPaddle(value))
            {
                return true;
            }

            if (IsShareit(value))
            {
                return false;
            }

            if (IsShareitDouble(value))
            {
                return false;
            }
            return true;
        }

        private static bool IsOrderCode(string value)
        {
            if (IsPaddle(value))
            {
                return true;
            }

            if (IsShareit(value))
            {
                return true;
            }

            return false;
        }

        private static bool IsOrder(string value)
        {
            if (IsPaddle(value))
            {
                return true;
            }

            if (IsShareitDouble(value))
            {
                return true;
            }

            return false;
        }

        internal static bool IsOrderCodeString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Tokens are turned back into underscore and hyphen first, so a normalized code splits
            // at its real last hyphen.
            string orderVerification = OrderCodeNormalizer.DenormalizeString(value);
            

            int pos = orderVerification.LastIndexOf(@"-", StringComparison.Ordinal);
            if (pos < 0)
            {
                return false;
            }

            // Everything before the last hyphen is hashed. Everything after it, which may be
            // empty, is the expected checksum text.
            string verificationKey = orderVerification.Substring(0, pos);
            string verificationCode = orderVerification.Substring(pos + 1, orderVerification.Length - (pos + 1));

            byte[] secretBytes = new UTF8Encoding().GetBytes(verificationKey);
            byte verificationHash = ChecksumCalculator.Calculate(secretBytes);
            const string crc2StringFormat = "D";

            // A byte formatted with "D" gives 0 to 255 with no leading zeros, so the suffix must
            // be exactly those digits, for example "7" and not "007".
            string verificationHashString = verificationHash.ToString(crc2StringFormat).ToUpper();

            bool verificationVerdict = string.Compare(verificationHashString, verificationCode, StringComparison.InvariantCulture) == 0;

            return verificationVerdict;
        }
    }
}

/*
 * Converts order codes to and from a form where underscore and hyphen are written as fixed letter
 * tokens, so a code keeps its meaning when those symbols are stripped.
 */
using System;
using System.Collections.Specialized;

namespace WeldaLio.Services
{
    /// <summary>
    /// Replace some symbols with text tokens, 
    ///  because some payment systems remove "-" symbol that is used in product key 
    /// </summary>
    public static class OrderCodeNormalizer
    {
        /// <summary>
        /// Enumerating a NameValueCollection yields keys in insertion order, so underscore is
        /// handled before hyphen in both directions.
        /// </summary>
        private static readonly NameValueCollection NormalizationRules = new NameValueCollection
            {
                {"_", "qwGu"},
                {"-", "zMeKa"}
            };

        public static string NormalizeString(string srcValue)
        {
            if (string.IsNullOrEmpty(srcValue))
            {
                // Null and empty input is returned as is instead of being processed.
                return srcValue;
            }

            foreach (string key in NormalizationRules)
            {
                srcValue = srcValue.Replace(key, NormalizationRules[key]);
            }

            return srcValue;
        }

        public static string DenormalizeString(string srcValue)
        {
            if (string.IsNullOrEmpty(srcValue))
            {
                return srcValue;
            }

            // A source string that already held a token's letters before normalizing is also
            // turned into the symbol here.
            foreach (string key in NormalizationRules)
            {
                srcValue = srcValue.Replace(NormalizationRules[key], key);
            }

            return srcValue;
        }
    }
}

/*
 * Checks email address syntax against one shared, compiled regular expression.
 */
using System;
using System.Text.RegularExpressions;

namespace WeldaLio.Services
{
    public static class TextValidation
    {
        public static readonly Regex EmailPattern = new Regex(@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.Compiled);

        public static bool IsEmailValid(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            // The pattern lists only lowercase letters and has no IgnoreCase option, so the input
            // is lowercased first. \A and \Z anchor the match to the whole string.
            return EmailPattern.IsMatch(email.ToLower());
        }
    }
}

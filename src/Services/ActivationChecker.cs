/*
 * Reads the process arguments once, when the object is created. Element 0 is the program path, so
 * the command is element 1, matched ignoring case. Each command needs its exact argument count.
 */
using System;

namespace WeldaLio.Services
{
    /// <summary>
    /// Reads the command-line commands: /activate, /register code, /renew renewal-code
    /// license-code and /watermark.
    /// </summary>
    public class ActivationChecker
    {
        private static readonly string[] Commands = { "/activate", "/register", "/renew", "/watermark" };

        private readonly string[] _args = Environment.GetCommandLineArgs();

        public bool HasCommand()
        {
            // True when element 1 is any known command, whatever the count, so "/register" with no
            // code counts as a command even though IsRegisterCommand is false.
            return Array.Exists(Commands, IsCommand);
        }

        public bool IsActivateTrialCommand()
        {
            return IsCommand("/activate") && _args.Length == 2;
        }

        public bool IsRegisterCommand(out string licenseCode)
        {
            // For "prog /register ABC" the length is 3 and the code is "ABC"; a missing or extra
            // argument gives null and false.
            licenseCode = IsCommand("/register") && _args.Length == 3 ? _args[2] : null;
            return licenseCode != null;
        }

        public bool IsRenewCommand(out string renewalCode, out string licenseCode)
        {
            bool isRenew = IsCommand("/renew") && _args.Length == 4;
            renewalCode = isRenew ? _args[2] : null;
            licenseCode = isRenew ? _args[3] : null;
            return isRenew;
        }

        public bool IsWatermarkCommand()
        {
            return IsCommand("/watermark") && _args.Length == 2;
        }

        private bool IsCommand(string command)
        {
            return _args.Length > 1 && string.Equals(_args[1], command, StringComparison.OrdinalIgnoreCase);
        }
    }
}

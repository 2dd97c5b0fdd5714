using System;
using System.Threading;

namespace Example
{
    /// <summary>
    /// The host's part: a protected program that starts the license check and prints what it
    /// found. A command-line command (/activate, /register, /renew, /watermark) is done by the
    /// check, which then exits.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            var manager = new LicenseManager();
            manager.Initialize();
            manager.StartRegistrationCheck();
            while (!manager.IsBusy())
                Thread.Sleep(100);

            Console.WriteLine(manager.GetProductName());
            if (manager.IsLicensed())
                Console.WriteLine("Licensed");
            else if (manager.IsActivated() && !manager.IsTrialExpired())
                Console.WriteLine("In trial");
            else
                Console.WriteLine("Neither licensed nor in trial");
        }
    }
}

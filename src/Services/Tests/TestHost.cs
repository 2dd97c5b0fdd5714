using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace WeldaLio.Services.Tests
{
    /// <summary>
    /// Starts the stand-in license server on 127.0.0.1 for all tests and keeps the user's
    /// application data in a folder beside the tests; both folders the tests write are removed.
    /// </summary>
    [SetUpFixture]
    public class TestHost
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public const string ServerUrl = "http://127.0.0.1:18731/";
        private static readonly List<string> ServerLines = new List<string>();
        private static Process _server;

        [OneTimeSetUp]
        public void StartAll()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "appdata"));
            ClearState();
            StartServer();
        }

        [OneTimeTearDown]
        public void StopAll()
        {
            StopServer();
            ClearState();
        }

        public static void StartServer()
        {
            lock (ServerLines)
                ServerLines.Clear();
            var info = new ProcessStartInfo("mono", "LicenseServer.exe " + ServerUrl + " protection.xml");
            info.WorkingDirectory = Folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            _server = Process.Start(info);
            _server.OutputDataReceived += delegate(object sender, DataReceivedEventArgs line)
            {
                lock (ServerLines)
                    ServerLines.Add(line.Data);
            };
            _server.BeginOutputReadLine();
            Assert.That(delegate { return ServerLogged("Listening on " + ServerUrl); }, Is.True.After(30000, 100));
        }

        public static void StopServer()
        {
            _server.Kill();
            _server.WaitForExit();
        }

        public static bool ServerLogged(string line)
        {
            lock (ServerLines)
                return ServerLines.Contains(line);
        }

        /// <summary>
        /// Removes the encrypted files and the per-user values that the tests and the example wrote.
        /// </summary>
        public static void ClearState()
        {
            foreach (string folder in new[] { Path.Combine(Folder, "WeldaLio"), Path.Combine(Folder, "appdata") })
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Runs the built example beside the tests, with the tests' project file, and gives what
        /// it printed.
        /// </summary>
        public static string RunExample(string arguments)
        {
            var info = new ProcessStartInfo("mono", "Example.exe " + arguments);
            info.WorkingDirectory = Folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process example = Process.Start(info))
            {
                string output = example.StandardOutput.ReadToEnd();
                Assert.IsTrue(example.WaitForExit(60000));
                return output.Replace("\r", string.Empty).Trim();
            }
        }
    }
}

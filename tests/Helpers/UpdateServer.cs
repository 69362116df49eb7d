using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Zennotia.Tests.Devices;
using Zennotia.WelbeNo;

namespace Zennotia.Tests.Helpers
{
    /// <summary>
    /// Runs the stand-in update server on the tests' MyLocatorUrl, publishing stubs/mylocator/.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        private readonly Process process;

        public UpdateServer()
        {
            string url = ConfigurationManager.AppSettings["MyLocatorUrl"];
            string exe = Path.Combine(StandInUnit.Root, "stubs", "MyLocatorServer", "bin", "Debug", "MyLocatorServer.exe");
            process = Process.Start(new ProcessStartInfo("mono", exe + " " + Path.Combine(StandInUnit.Root, "stubs", "mylocator") + " " + url) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try { new WebClient().DownloadString(url + "files"); return; }
                catch (WebException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>The published update files and a program's settings for tests of the live update.</summary>
    public static class Updates
    {
        public static readonly string Published = Path.Combine(StandInUnit.Root, "stubs", "mylocator");

        /// <summary>Sets VMxxxDef as VM880App does, with fresh AppDataDir and TempDir.</summary>
        public static void AsVM880App()
        {
            Ui.FreshAppData();
            VMxxxDef.swName = "VM880App";
            VMxxxDef.swDescription = "VM-880 Receiver Utility";
            VMxxxDef.fwName = "VM880";
            VMxxxDef.dirName = "tests-" + Guid.NewGuid().ToString("N");
            VMxxxDef.maxSplashSize = 2 * 1024;
            VMxxxDef.swVersion = new Version(1, 0, 0, 0);
            VMxxxDef.Init();
        }

        /// <summary>Copies a published file and its signature into toDir.</summary>
        public static void Publish(string name, string toDir)
        {
            File.Copy(Path.Combine(Published, name), Path.Combine(toDir, name));
            File.Copy(Path.Combine(Published, name + ".sig"), Path.Combine(toDir, name + ".sig"));
        }
    }
}

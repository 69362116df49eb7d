using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Zennotia.Tests.Devices;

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
}

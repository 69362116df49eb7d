using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using Zennotia.Common;
using Zennotia.MMSInterop;

namespace Zennotia.Tests.Devices
{
    /// <summary>
    /// Plugs in a stand-in unit with stubs/unit-start.sh and unplugs it on Dispose.
    /// </summary>
    public sealed class StandInUnit : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));
        public readonly string Model;
        public readonly string Port;

        public StandInUnit(string model, string revision = "")
        {
            Model = model;
            Port = Run("unit-start.sh", model + " " + revision).Trim();
        }

        /// <summary>An open connection to the unit's port.</summary>
        public SerialLANTEBEXConnection Connect()
        {
            SerialLANTEBEXConnection connection = new SerialLANTEBEXConnection();
            connection.SerialDevice = Port;
            Assert.Equal(ConnectionError.NoError, connection.Open());
            return connection;
        }

        public static string Run(string script, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Root, "stubs", script) + " " + arguments)
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            Run("unit-stop.sh", Model);
        }
    }
}

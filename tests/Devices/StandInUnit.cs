using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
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
        private string staleKey;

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

        /// <summary>
        /// Registers a second instance of the unit's USB ids, as after use on another USB port, and
        /// gives the first one enumerated a port that is gone. Dispose deletes them.
        /// </summary>
        public StandInUnit AddStaleInstanceFirst(string pid)
        {
            staleKey = @"SYSTEM\CurrentControlSet\Enum\USB\Vid_1e84&Pid_" + pid;
            Registry.LocalMachine.CreateSubKey(staleKey + @"\znstale\Device Parameters").Close();
            using (RegistryKey usb = Registry.LocalMachine.OpenSubKey(staleKey, true))
            {
                string[] instances = usb.GetSubKeyNames();
                for (int i = 0; i < instances.Length; i++)
                    using (RegistryKey parameters = usb.CreateSubKey(instances[i] + @"\Device Parameters"))
                        parameters.SetValue("PortName", i == 0 ? Port + ".gone" : Port);
            }
            return this;
        }

        /// <summary>Runs the action while the unit's program is stopped, so that it answers nothing.</summary>
        public void WhileSilent(Action action)
        {
            string pid = File.ReadAllText(Path.Combine(Root, "stubs", "run", Model, "unit.pid")).Trim();
            Process.Start("kill", "-STOP " + pid).WaitForExit();
            try
            {
                action();
            }
            finally
            {
                Process.Start("kill", "-CONT " + pid).WaitForExit();
            }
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
            if (staleKey != null)
                Registry.LocalMachine.DeleteSubKeyTree(staleKey, false);
            Run("unit-stop.sh", Model);
        }
    }
}

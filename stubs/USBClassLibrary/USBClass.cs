// Stand-in for the USB device-notification library that 004's UnitDetector derives from; the
// real one is Win32-only (RegisterDeviceNotification, SetupAPI). Presence of a unit is its
// registry key HKLM\SYSTEM\CurrentControlSet\Enum\USB\Vid_<vid>&Pid_<pid>\<instance>\Device
// Parameters with a PortName that exists; arrival and removal are noticed by polling that key on
// a UI timer and raised as USBDeviceAttached and USBDeviceRemoved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace USBClassLibrary
{
    public struct DeviceProperties
    {
        public string COMPort;
    }

    public class USBDeviceEventArgs : EventArgs
    {
    }

    public delegate void USBDeviceEventHandler(object sender, USBDeviceEventArgs e);

    public class USBClass
    {
        private const string UsbKey = @"SYSTEM\CurrentControlSet\Enum\USB";
        private Timer timer;
        private HashSet<string> present = new HashSet<string>();

        public event USBDeviceEventHandler USBDeviceAttached;
        public event USBDeviceEventHandler USBDeviceRemoved;

        public bool RegisterForDeviceChange(bool register, Form form)
        {
            return RegisterForDeviceChange(register, form.Handle);
        }

        /// <summary>Starts (or stops) watching for units; the caller's thread runs the timer.</summary>
        public bool RegisterForDeviceChange(bool register, IntPtr windowHandle)
        {
            if (timer != null) timer.Dispose();
            timer = null;
            if (register)
            {
                present = PresentDevices();
                timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) => Poll();
                timer.Start();
            }
            return true;
        }

        /// <summary>Device-change messages are not used: the timer polls instead.</summary>
        public void ProcessWindowsMessage(ref Message m)
        {
        }

        /// <summary>
        /// Finds the first instance of the unit and its port; false when none is present.
        /// </summary>
        public static bool GetUSBDevice(uint vid, uint pid, ref DeviceProperties properties, bool getCOMPort)
        {
            string port = FindPort(String.Format("Vid_{0:x4}&Pid_{1:x4}", vid, pid));
            if (port == null) return false;
            if (getCOMPort) properties.COMPort = port;
            return true;
        }

        private void Poll()
        {
            HashSet<string> now = PresentDevices();
            bool attached = !now.IsSubsetOf(present), removed = !present.IsSubsetOf(now);
            present = now;
            if (removed && USBDeviceRemoved != null) USBDeviceRemoved(this, new USBDeviceEventArgs());
            if (attached && USBDeviceAttached != null) USBDeviceAttached(this, new USBDeviceEventArgs());
        }

        private static HashSet<string> PresentDevices()
        {
            HashSet<string> devices = new HashSet<string>();
            using (RegistryKey usb = Registry.LocalMachine.OpenSubKey(UsbKey))
            {
                if (usb == null) return devices;
                foreach (string device in usb.GetSubKeyNames())
                    if (FindPort(device) != null) devices.Add(device.ToLowerInvariant());
            }
            return devices;
        }

        private static string FindPort(string device)
        {
            try
            {
                return FindPortIn(device);
            }
            catch (IOException)
            {
                // Mono keeps a key it has opened; once its folder is deleted, reading it fails.
                return null;
            }
        }

        private static string FindPortIn(string device)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UsbKey + "\\" + device))
            {
                if (key == null) return null;
                foreach (string instance in key.GetSubKeyNames())
                {
                    using (RegistryKey parameters = key.OpenSubKey(instance + "\\Device Parameters"))
                    {
                        string port = parameters == null ? null : parameters.GetValue("PortName") as string;
                        if (port != null && File.Exists(port)) return port;
                    }
                }
            }
            return null;
        }
    }
}
